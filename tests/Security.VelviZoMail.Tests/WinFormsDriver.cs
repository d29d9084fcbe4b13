using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace Security.VelviZoMail.Tests
{
    /// <summary>
    /// Drives a window as a user would: raises a control's events as WinForms does on a click,
    /// and answers the modal dialogs that open meanwhile.
    /// </summary>
    internal static class WinFormsDriver
    {
        public static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }

        /// <summary>Calls the control's protected On... method, which raises the event its handlers are joined to.</summary>
        public static void Raise(Control control, string onEvent, EventArgs args)
        {
            control.GetType().GetMethod(onEvent, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { args.GetType() }, null).Invoke(control, new object[] { args });
        }

        /// <summary>
        /// Runs the action; each modal dialog it opens is answered by the next answer (closed when none is left).
        /// Returns the captions of the dialogs in the order they opened.
        /// </summary>
        public static List<string> AnswerDialogs(Action action, params Action<Form>[] answers)
        {
            var captions = new List<string>();
            var seen = new HashSet<Form>(Application.OpenForms.Cast<Form>());
            using (var timer = new Timer { Interval = 200 })
            {
                timer.Tick += (sender, e) =>
                {
                    foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.Modal && seen.Add(f)).ToList())
                    {
                        captions.Add(dialog.Text);
                        if (captions.Count <= answers.Length)
                        {
                            answers[captions.Count - 1](dialog);
                        }
                        else
                        {
                            dialog.Close();
                        }
                    }
                };
                timer.Start();
                action();
            }
            return captions;
        }

        public static IEnumerable<Control> All(Control parent)
        {
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
        }
    }
}
