/*
 * Runs a callback on a BackgroundWorker while the dialog is shown modally. The worker starts in
 * OnShown. DoWork calls the callback on the worker thread, and ProgressChanged clamps reports into
 * the bar. RunWorkerCompleted records cancellation and errors, sets DialogResult and closes the
 * dialog. OnFormClosing refuses to close while the worker is busy. After ShowDialog, the caller
 * reads ExceptionOccured and OperationCancelled.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace BaseLibrary.Dialogs
{
    /// <summary>
    /// Modal dialog with a progress bar that runs its work on a BackgroundWorker and closes when
    /// the work ends. An exception of the work goes to the exception handler, or is shown.
    /// </summary>
    public class ProgressDialog : Form
    {
        /// <summary>
        /// Work that reports progress through its sender, a BackgroundWorker, and checks it for
        /// cancellation.
        /// </summary>
        public delegate void Callback(object sender, DoWorkEventArgs e);

        private readonly Callback callback;
        private Action<Exception> exceptionHandler;

        public bool ExceptionOccured { get; private set; }

        public bool OperationCancelled { get; private set; }

        public ProgressDialog(string caption, Action action)
            : this(caption, false, (sender, e) => action()) { }

        public ProgressDialog(string caption, Action<object> action, object argument)
            : this(caption, false, (sender, e) => action(argument)) { }

        public ProgressDialog(string caption, bool cancellable, Callback callback)
        {
            InitializeComponent();
            this.Text = caption;
            this.callback = callback;
            this.buttonCancel.Visible = cancellable;
            // Without progress reports the bar just shows that work is going on.
            this.progressBar.Style = cancellable ? ProgressBarStyle.Continuous : ProgressBarStyle.Marquee;
        }

        public void SetExceptionHandler(Action<Exception> handler)
        {
            exceptionHandler = handler;
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Starting here rather than in the constructor means the Close in RunWorkerCompleted
            // always comes after the form is shown.
            backgroundWorker.RunWorkerAsync();
        }

        private void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // This runs on the worker thread, so the callback must not touch controls. Its sender
            // is the BackgroundWorker, through which it reports progress and checks for
            // cancellation.
            callback(sender, e);
        }

        private void backgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Reports can go past 100; the bar stays within its range.
            progressBar.Value = Math.Max(progressBar.Minimum, Math.Min(progressBar.Maximum, e.ProgressPercentage));
        }

        private void backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // e.Cancelled is true when the callback set e.Cancel before returning.
            OperationCancelled = e.Cancelled || backgroundWorker.CancellationPending;
            if (e.Error != null)
            {
                ExceptionOccured = true;
                if (exceptionHandler != null)
                {
                    exceptionHandler(e.Error);
                }
                else
                {
                    MessageBox.Show(e.Error.Message, Misc.ProgramInformation.ProgramInfo, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            // An error without cancellation still gives DialogResult.OK, so callers must check
            // ExceptionOccured separately.
            DialogResult = OperationCancelled ? DialogResult.Cancel : DialogResult.OK;
            Close();
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            // Disabling the button ignores repeated clicks. The work stops only when the callback
            // polls for cancellation and returns.
            buttonCancel.Enabled = false;
            backgroundWorker.CancelAsync();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // The window stays until the work has ended.
            if (backgroundWorker.IsBusy)
            {
                // ControlBox is off, yet Alt+F4 or a Close call from code could still close the
                // window; this blocks both while the work runs.
                e.Cancel = true;
            }
            base.OnFormClosing(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private IContainer components = null;
        private ProgressBar progressBar;
        private Button buttonCancel;
        private BackgroundWorker backgroundWorker;

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProgressDialog));
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.backgroundWorker = new System.ComponentModel.BackgroundWorker();
            this.SuspendLayout();
            // 
            // progressBar
            // 
            resources.ApplyResources(this.progressBar, "progressBar");
            this.progressBar.Name = "progressBar";
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // backgroundWorker
            // 
            this.backgroundWorker.WorkerReportsProgress = true;
            this.backgroundWorker.WorkerSupportsCancellation = true;
            this.backgroundWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorker_DoWork);
            this.backgroundWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.backgroundWorker_ProgressChanged);
            this.backgroundWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorker_RunWorkerCompleted);
            // 
            // ProgressDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ControlBox = false;
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.progressBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ProgressDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.ResumeLayout(false);
        }
    }
}
