using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace Tests
{
    /// <summary>
    /// While alive, hands every window that opens on this thread (message boxes and modal
    /// dialogs) to a handler, which by default closes it. Messages records each window's text,
    /// for a message box its message. A test's modal call thus never blocks.
    /// </summary>
    internal sealed class ModalWindows : IDisposable
    {
        private readonly Timer timer = new Timer { Interval = 50 };
        private readonly HashSet<Form> known;
        private readonly Func<Form, bool> handler;

        public List<string> Messages { get; } = new List<string>();

        /// <param name="handler">Gets each new window; returns false to look at it again on the
        /// next tick. Null closes every window.</param>
        public ModalWindows(Func<Form, bool> handler = null)
        {
            this.handler = handler ?? (form => { form.Close(); return true; });
            known = new HashSet<Form>(Application.OpenForms.Cast<Form>());
            timer.Tick += (s, e) => HandleNewWindows();
            timer.Start();
        }

        private void HandleNewWindows()
        {
            foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
            {
                if (known.Contains(form) || !form.Visible)
                {
                    continue;
                }
                if (handler(form))
                {
                    known.Add(form);
                    Messages.Add(MessageOf(form));
                }
            }
        }

        public static string MessageOf(Form form)
        {
            FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
            return text != null ? (string)text.GetValue(form) : form.Text;
        }

        public void Dispose()
        {
            timer.Stop();
            timer.Dispose();
        }
    }
}
