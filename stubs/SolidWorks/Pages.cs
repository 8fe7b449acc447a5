// Stand-in for SolidWorks PropertyManager pages and their controls (SolidWorks cannot run here):
// keeps IDs, captions, values and options, and hands the runner's events to the page handler.
// Not SolidWorks.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swpublished;

namespace SolidWorks.Stand_in
{
    public class Page : IPropertyManagerPage2
    {
        public Application App;
        public string Title;
        public int Options;
        public IPropertyManagerPage2Handler9 Handler;
        public List<Group> Groups = new List<Group>();
        public Page(Application app, string title, int options, object handler)
        {
            App = app; Title = title; Options = options; Handler = (IPropertyManagerPage2Handler9)handler;
        }
        public IPropertyManagerPageGroup AddGroupBox(int Id, string Caption, int Options)
        {
            Group g = new Group { Id = Id, Caption = Caption, Options = Options };
            Groups.Add(g);
            return g;
        }
        /// <summary>Opens the page with its selection boxes empty.</summary>
        public int Show()
        {
            foreach (PageControl c in Controls) c.Selections.Clear();
            App.OpenPage = this;
            return 0;
        }
        public IEnumerable<PageControl> Controls => Groups.SelectMany(g => g.Controls);
        /// <summary>The control with this ID that has the given kind (IDs may repeat).</summary>
        public PageControl Find(int id, int type) => Controls.FirstOrDefault(c => c.Id == id && c.ControlType == type)
            ?? throw new KeyNotFoundException($"No control {id} of type {type} on {Title}");

        /// <summary>Closes the page as the host does: OnClose, then AfterClose.</summary>
        public void Close(bool okay)
        {
            App.OpenPage = null;
            Handler.OnClose(okay ? 1 : 2);
            Handler.AfterClose();
        }

        public string Describe()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("page: " + Title);
            foreach (Group g in Groups)
            {
                sb.AppendLine($"  group {g.Id} \"{g.Caption}\"{((g.Options & 4) == 0 ? " hidden" : "")}");
                foreach (PageControl c in g.Controls)
                    sb.AppendLine("    " + c.Describe());
            }
            return sb.ToString();
        }
    }

    public class Group : IPropertyManagerPageGroup
    {
        public int Id, Options;
        public string Caption;
        public List<PageControl> Controls = new List<PageControl>();
        /// <summary>
        /// LeftAlign is ignored in this stub, whereas in SolidWorks it sets how the control is
        /// aligned on the page.
        /// </summary>
        public dynamic AddControl(int Id, short ControlType, string Caption, short LeftAlign, int Options, string Tip)
        {
            PageControl c = new PageControl { Id = Id, ControlType = ControlType, Caption = Caption, Options = Options, Tip = Tip };
            Controls.Add(c);
            return c;
        }
    }

    /// <summary>One class for every control kind; ControlType says which.</summary>
    public class PageControl : IPropertyManagerPageLabel, IPropertyManagerPageCheckbox, IPropertyManagerPageButton,
        IPropertyManagerPageTextbox, IPropertyManagerPageNumberbox, IPropertyManagerPageListbox, IPropertyManagerPageSelectionbox
    {
        static readonly string[] Kinds = { "", "label", "checkbox", "button", "option", "textbox", "listbox", "combobox", "numberbox", "selectionbox" };
        public int Id, ControlType, Options;
        public string Tip;
        public string Caption { get; set; }
        public int Style { get; set; }
        public bool Checked { get; set; }
        public string Text { get; set; } = "";
        public double Value { get; set; }
        public double Minimum, Maximum = double.MaxValue;
        public int Height { get; set; }
        public bool AllowMultipleSelectOfSameEntity { get; set; }
        public bool AllowSelectInMultipleBoxes { get; set; }
        public bool SingleEntityOnly { get; set; }
        public int[] Filters = new int[0];
        public List<string> Items = new List<string>();
        public List<short> SelectedItems = new List<short>();
        public List<string> Selections = new List<string>();

        /// <summary>
        /// Only the limits are kept in this stub; SolidWorks also applies the units, the spin
        /// increment and whether the limits are inclusive.
        /// </summary>
        public void SetRange(int Units, double Minimum, double Maximum, double Increment, bool Inclusive) { this.Minimum = Minimum; this.Maximum = Maximum; }
        public void Clear() { Items.Clear(); SelectedItems.Clear(); }
        public void AddItems(object Texts) { Items.AddRange((string[])Texts); }
        public int ItemCount => Items.Count;
        public object GetSelectedItems() => SelectedItems.Count == 0 ? null : SelectedItems.ToArray();
        public void SetSelectionFilters(object Filters) { this.Filters = (int[])Filters; }

        public string Describe()
        {
            string s = $"{Kinds[ControlType]} {Id} \"{Caption}\"";
            switch (ControlType)
            {
                case 2: return s + (Checked ? " [x]" : " [ ]");
                case 5: return s + $" = \"{Text}\"";
                case 6: return s + string.Concat(Items.Select((t, i) => $"\n      {(SelectedItems.Contains((short)i) ? "*" : " ")} {i}: {t}"));
                case 8: return s + " = " + Value.ToString(CultureInfo.InvariantCulture);
                case 9: return s + " {" + string.Join(", ", Selections) + "}";
                default: return s;
            }
        }
    }
}
