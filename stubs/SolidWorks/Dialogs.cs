// Part of the SolidWorks stand-in's host runner (SolidWorks cannot run here): plays the user at the
// real WinForms dialogs the add-in opens, typing the answer it was given and pressing the dialog's
// button. Not SolidWorks.
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace SolidWorks.Stand_in
{

    public static class DialogAnswers
    {
        static readonly Queue<string> answers = new Queue<string>();
        [System.ThreadStatic]
        static Timer timer;

        /// <summary>
        /// The next file dialog gets this name typed (none: the proposed one kept) and Save (or Open)
        /// pressed; a font dialog gets
        /// "Face Size [Bold] [Italic]" and OK; "cancel" presses Cancel.
        /// </summary>
        public static void Add(string answer)
        {
            answers.Enqueue(answer);
            if (timer == null)
            {
                timer = new Timer { Interval = 200 };
                timer.Tick += (s, e) => Answer();
                timer.Start();
            }
        }

        static IEnumerable<Control> All(Control c) => c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(All(x)));

        static void Answer()
        {
            Form form = System.Windows.Forms.Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal);
            if (form == null || answers.Count == 0) return;
            string answer = answers.Dequeue();
            List<Control> controls = All(form).ToList();
            Button Find(params string[] texts) => controls.OfType<Button>().FirstOrDefault(b => texts.Contains(b.Text.Replace("&", "")));
            if (answer == "cancel")
            {
                Find("Cancel").PerformClick();
                return;
            }
            Button save = Find("Save", "Open");
            if (save != null)
            {
                if (answer != "")
                    controls.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = answer;
                save.PerformClick();
                return;
            }
            // Font dialog: face name, size, then style words.
            string[] words = answer.Split(' ');
            int size = words.Select(w => int.TryParse(w, out int n) ? n : 0).FirstOrDefault(n => n > 0);
            string face = string.Join(" ", words.TakeWhile(w => !int.TryParse(w, out _)));
            foreach (ListBox list in controls.OfType<ListBox>())
            {
                int i = list.FindStringExact(face);
                if (i < 0) i = list.FindStringExact(size.ToString());
                string style = words.Contains("Bold") && words.Contains("Italic") ? "Bold Italic" : words.Contains("Bold") ? "Bold" : words.Contains("Italic") ? "Italic" : "Regular";
                if (i < 0) i = list.FindStringExact(style);
                if (i >= 0) list.SelectedIndex = i;
            }
            Find("OK").PerformClick();
        }
    }
}
