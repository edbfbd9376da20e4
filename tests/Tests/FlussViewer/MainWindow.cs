using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using FlussViewer;

namespace Tests
{
    /// <summary>
    /// FlussViewer's real Main form, shown, in a German culture (its users'), with access to its
    /// controls and handlers. Its constructor's message (the test host's arguments are no project
    /// file) is closed and kept in StartMessages.
    /// </summary>
    internal sealed class MainWindow : IDisposable
    {
        /// <summary>The test's build output, which also holds FlussViewer's files.</summary>
        public static readonly string BinDir = Path.GetDirectoryName(typeof(Main).Assembly.Location);

        private readonly CultureInfo culture = Thread.CurrentThread.CurrentCulture;

        public Main Form { get; }

        public List<string> StartMessages { get; }

        static MainWindow()
        {
            // As the README starts FlussViewer: with the viewer's folder on PATH.
            Environment.SetEnvironmentVariable("PATH", Path.Combine(BinDir, "FlussViewerGL") + Path.PathSeparator +
                Environment.GetEnvironmentVariable("PATH"));
        }

        public MainWindow()
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            using (var windows = new ModalWindows())
            {
                Form = new Main();
                StartMessages = windows.Messages;
            }
            Form.Show();
        }

        public T Get<T>(string field) => (T)typeof(Main).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Form);

        public object Call(string method, params object[] args) =>
            typeof(Main).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Form, args);

        /// <summary>Clicks a button of the form; its dialogs go to the handler (default: closed).</summary>
        public List<string> Click(string button, Func<Form, bool> handler = null)
        {
            using (var windows = new ModalWindows(handler))
            {
                Get<Button>(button).PerformClick();
                return windows.Messages;
            }
        }

        /// <summary>Opens a project as a user does: Öffnen, type the file name, press Open.</summary>
        public List<string> Open(string project) => Click("buttonChooseProject", form =>
        {
            ComboBox fileName = form.Controls.OfType<ComboBox>().FirstOrDefault(c => c.DropDownStyle == ComboBoxStyle.DropDown);
            if (fileName == null)
            {
                form.Close();
                return true;
            }
            fileName.Text = project;
            form.AcceptButton.PerformClick();
            return true;
        });

        /// <summary>Types a text into a box and leaves it, which runs its Leave handlers.</summary>
        public void Enter(string box, string text)
        {
            var control = Get<Control>(box);
            control.Text = text;
            typeof(Control).GetMethod("OnLeave", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { EventArgs.Empty });
        }

        public void Dispose()
        {
            using (new ModalWindows())
            {
                Form.Close();
            }
            Form.Dispose();
            Thread.CurrentThread.CurrentCulture = culture;
        }
    }
}
