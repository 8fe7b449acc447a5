// Stand-in for the SolidWorks application and its documents (SolidWorks cannot run here): keeps
// documents loaded from plain text model files, the add-in's commands and pages, and prints what
// the host would show. Not SolidWorks.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using SolidWorks.Interop.sldworks;

namespace SolidWorks.Stand_in
{
    public class Application : SldWorks, IFrame, ICommandManager
    {
        public TextWriter Out = Console.Out;
        public Document Active;
        public object ActiveDoc => Active;
        public List<Document> Documents = new List<Document>();
        public object AddinCallbacks;
        public Dictionary<int, CommandGroupObj> CommandGroups = new Dictionary<int, CommandGroupObj>();
        public List<Page> Pages = new List<Page>();
        public Page OpenPage;
        public List<string> Messages = new List<string>();
        public string StatusText = "";

        /// <summary>Opens and activates the file; a copy loaded before is kept unless the file changed.</summary>
        public Document Open(string path)
        {
            string full = System.IO.Path.GetFullPath(path);
            Documents.RemoveAll(d => d.Path == full && d.Source != File.ReadAllText(full));
            Active = Load(path);
            return Active;
        }
        public Document Load(string path)
        {
            string full = System.IO.Path.GetFullPath(path);
            Document doc = Documents.FirstOrDefault(d => d.Path == full);
            if (doc == null)
            {
                doc = new Document(this, full);
                Documents.Add(doc);
            }
            return doc;
        }

        public IMathUtility IGetMathUtility() => new MathUtility();
        public object GetMathUtility() => new MathUtility();
        public object Frame() => this;
        public void SetStatusBarText(string Text) { StatusText = Text; Out.WriteLine("status: " + Text.TrimEnd()); }
        /// <summary>
        /// Gives fixed version strings, unlike SolidWorks, which reports its installed build.
        /// </summary>
        public void GetBuildNumbers(out string BaseVersion, out string CurrentVersion) { BaseVersion = "StandIn 1.0"; CurrentVersion = "1.0.0"; }
        /// <summary>
        /// Ignores the icon and buttons, shows nothing and always returns 1, unlike SolidWorks,
        /// which shows a message box and returns the button the user pressed.
        /// </summary>
        public int SendMsgToUser2(string Message, int Icon, int Buttons)
        {
            Messages.Add(Message);
            Out.WriteLine("message: " + Message.TrimEnd());
            return 1;
        }
        public object CreatePropertyManagerPage(string Title, int Options, object Handler, ref int Errors)
        {
            Page page = new Page(this, Title, Options, Handler);
            Pages.Add(page);
            Errors = 0;
            return page;
        }
        public bool SetAddinCallbackInfo2(long ModuleHandle, object AddinCallbacks, int Cookie)
        {
            this.AddinCallbacks = AddinCallbacks;
            return true;
        }
        /// <summary>
        /// Ignores the cookie and returns the application itself, unlike SolidWorks, which gives
        /// the command manager of the add-in with that cookie.
        /// </summary>
        public ICommandManager GetCommandManager(int Cookie) => this;
        public CommandGroup CreateCommandGroup2(int UserID, string Title, string ToolTip, string Hint, int Position, bool IgnorePreviousVersion, ref int Errors)
        {
            CommandGroupObj group = new CommandGroupObj { Title = Title };
            CommandGroups[UserID] = group;
            Errors = 0;
            return group;
        }
        public int RemoveCommandGroup(int UserID) => CommandGroups.Remove(UserID) ? 0 : 1;

        /// <summary>Clicks a command by its title: its callback is a method name on the add-in.</summary>
        public void RunCommand(string title)
        {
            CommandItem item = CommandGroups.Values.SelectMany(g => g.Items).FirstOrDefault(i => i.Name == title);
            if (item == null)
                throw new ArgumentException("No command " + title);
            AddinCallbacks.GetType().GetMethod(item.Callback).Invoke(AddinCallbacks, null);
        }
    }

    public class CommandItem { public string Name, Hint, Callback; public int UserID; }

    public class CommandGroupObj : CommandGroup
    {
        public string Title;
        public List<CommandItem> Items = new List<CommandItem>();
        public bool HasMenu { get; set; }
        public bool HasToolbar { get; set; }
        public bool Active;
        public int AddCommandItem2(string Name, int Position, string HintString, string ToolTip, int ImageListIndex, string CallbackFunction, string EnableMethod, int UserID, int MenuTBOption)
        {
            Items.Add(new CommandItem { Name = Name, Hint = HintString, Callback = CallbackFunction, UserID = UserID });
            return Items.Count - 1;
        }
        public bool Activate() { Active = true; return true; }
    }
}
