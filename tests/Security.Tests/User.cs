using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Security.Tests
{
    /// <summary>
    /// Plays the user on the modal dialogs that the code under test opens on this thread: each new
    /// dialog gets the next answer, from a WinForms timer that ticks inside the dialog's loop.
    /// </summary>
    internal static class User
    {
        public static Timer Answers(params Action<Form>[] answers)
        {
            var queue = new Queue<Action<Form>>(answers);
            var answered = new HashSet<Form>();
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                var form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && !answered.Contains(f));
                if (form == null || queue.Count == 0) return;
                answered.Add(form);
                queue.Dequeue()(form);
            };
            timer.Start();
            return timer;
        }

        public static Action<Form> Types(string text)
        {
            return form =>
            {
                form.Controls.OfType<TextBox>().Single().Text = text;
                ((Button)form.AcceptButton).PerformClick();
            };
        }

        public static Action<Form> Presses(DialogResult result)
        {
            return form => form.DialogResult = result;
        }
    }
}
