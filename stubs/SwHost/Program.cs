// Host runner for the SolidWorks stand-in (SolidWorks cannot run here): loads the add-in as the
// host does, connects it, then plays session lines as a user would. Not SolidWorks.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using SolidWorks.Interop.swpublished;
using SolidWorks.Stand_in;
using SolidWorksTools;

namespace SwHost
{
    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            TextReader input = args.Length > 0 ? File.OpenText(args[0]) : Console.In;
            Application app = new Application();
            ISwAddin addin = Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "swPwrPak.dll"));
            // SolidWorks passes the add-in a cookie that it assigns itself; this runner always
            // passes 1.
            addin.ConnectToSW(app, 1);
            foreach (CommandGroupObj group in app.CommandGroups.Values)
                Console.WriteLine($"commands of {group.Title}: " + string.Join(", ", group.Items.Select(i => i.Name)));
            string line;
            while ((line = input.ReadLine()) != null)
            {
                line = line.Split('#')[0].Trim();
                if (line == "") continue;
                Console.WriteLine("> " + line);
                try
                {
                    Run(app, line);
                }
                catch (Exception e)
                {
                    while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                    Console.WriteLine("error: " + e.Message);
                }
            }
            addin.DisconnectFromSW();
            Console.WriteLine("add-in disconnected; command groups left: " + app.CommandGroups.Count);
            return 0;
        }

        /// <summary>Creates the add-in class of the assembly, as the host does.</summary>
        public static ISwAddin Load(string path)
        {
            // SolidWorks creates an add-in through its COM registration; this runner instead takes
            // the first type in the DLL that implements ISwAddin and carries SwAddinAttribute, and
            // First throws when there is none.
            Type type = Assembly.LoadFrom(path).GetTypes().First(t => typeof(ISwAddin).IsAssignableFrom(t) && t.GetCustomAttribute<SwAddinAttribute>() != null);
            return (ISwAddin)Activator.CreateInstance(type);
        }

        /// <summary>Does the host's part for one session line.</summary>
        public static void Run(Application app, string line)
        {
            string[] w = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            string rest = line.Substring(w[0].Length).Trim();
            Page page = app.OpenPage;
            int id = w.Length > 1 && int.TryParse(w[1], out int n) ? n : -1;
            string value = w.Length > 2 ? rest.Substring(w[1].Length).Trim() : "";
            switch (w[0])
            {
                case "open":
                    app.Open(rest);
                    break;
                case "run":
                    app.RunCommand(rest);
                    if (app.OpenPage != null) Console.Write(app.OpenPage.Describe());
                    break;
                case "select":
                    Select(app, page, id, value);
                    break;
                case "check":
                    PageControl box = page.Find(id, 2);
                    box.Checked = value == "on";
                    page.Handler.OnCheckboxCheck(id, box.Checked);
                    break;
                case "text":
                    page.Find(id, 5).Text = value;
                    page.Handler.OnTextboxChanged(id, value);
                    break;
                case "number":
                    page.Find(id, 8).Value = double.Parse(value, CultureInfo.InvariantCulture);
                    page.Handler.OnNumberboxChanged(id, page.Find(id, 8).Value);
                    break;
                case "list":
                    PageControl list = page.Find(id, 6);
                    list.SelectedItems.Clear();
                    foreach (string item in value.Split(' '))
                    {
                        list.SelectedItems.Add(short.Parse(item));
                        page.Handler.OnListboxSelectionChanged(id, int.Parse(item));
                    }
                    break;
                case "press":
                    page.Find(id, 3);
                    page.Handler.OnButtonPress(id);
                    break;
                case "answer":
                    DialogAnswers.Add(rest == "" || rest == "cancel" || rest.Contains(" ") && !rest.Contains("/") ? rest : Path.GetFullPath(rest));
                    break;
                case "ok":
                case "cancel":
                    page.Close(w[0] == "ok");
                    break;
                case "page":
                    Console.Write(page == null ? "no page open\n" : page.Describe());
                    break;
                case "tree":
                    Console.Write(app.Active.Tree());
                    break;
                default:
                    throw new ArgumentException("unknown session line");
            }
        }

        /// <summary>
        /// Picks a feature (Sketch1) or a segment (Sketch1/Line2) into a selection box; in an
        /// assembly the component's file name comes first (Punch/Sketch1/Line2).
        /// </summary>
        static void Select(Application app, Page page, int id, string name)
        {
            PageControl box = page.Find(id, 9);
            Document doc = app.Active;
            string[] parts = name.Split('/');
            if (doc.DocType == 2)
            {
                ComponentObj component = doc.Components.FirstOrDefault(c => Path.GetFileNameWithoutExtension(c.Path) == parts[0]) ?? throw new ArgumentException("no component " + parts[0]);
                doc = (Document)component.GetModelDoc2();
                parts = parts.Skip(1).ToArray();
            }
            FeatureObj feature = doc.Find(parts[0]) ?? throw new ArgumentException("no feature " + parts[0]);
            object item = feature;
            int type = 9;
            if (parts.Length > 1)
            {
                item = ((SketchFeature)feature).Segments.FirstOrDefault(s => s.Name == parts[1]) ?? throw new ArgumentException("no segment " + name);
                type = 10;
            }
            else if (!(feature is SketchFeature))
                throw new ArgumentException(name + " is not a sketch");
            if (!box.Filters.Contains(type))
                throw new ArgumentException(name + " does not pass the box's filter");
            string text = name;
            if (!page.Handler.OnSubmitSelection(id, item, type, ref text))
                throw new ArgumentException(name + " was refused");
            if (box.SingleEntityOnly) box.Selections.Clear();
            box.Selections.Add(text);
            page.Handler.OnSelectionboxListChanged(id, box.Selections.Count);
        }
    }
}
