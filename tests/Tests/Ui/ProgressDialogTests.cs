/*
 * Tests ProgressDialog, which runs its callback on a BackgroundWorker and closes itself when the
 * work ends. The dialog reports progress, cancellation and exceptions. OthersClosed lets the
 * progress dialog finish by itself and closes any other window. The cancel test instead presses
 * buttonCancel and has the callback wait until cancellation is requested.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using BaseLibrary.Dialogs;
using Xunit;

namespace Tests.Ui
{
    public class ProgressDialogTests
    {
        /// <summary>Leaves the progress dialog to end by itself and closes any other window.</summary>
        private static ModalWindows OthersClosed()
        {
            return new ModalWindows(form =>
            {
                if (!(form is ProgressDialog))
                {
                    form.Close();
                }
                return true;
            });
        }

        [Fact]
        public void ProgressDialogRunsCallbackToItsEndAndClampsProgress()
        {
            object sender = null;
            var dialog = new ProgressDialog("Berechnung", true, (s, e) =>
            {
                sender = s;
                ((BackgroundWorker)s).ReportProgress(40);
                ((BackgroundWorker)s).ReportProgress(250);
            });
            using (OthersClosed())
            {
                Assert.Equal(DialogResult.OK, dialog.ShowDialog());
            }
            Assert.IsType<BackgroundWorker>(sender);
            Assert.Equal(100, Ui.Find<ProgressBar>(dialog, "progressBar").Value);
            Assert.False(dialog.OperationCancelled);
            Assert.False(dialog.ExceptionOccured);
        }

        [Fact]
        public void ProgressDialogReportsCancellationAndHandsExceptionsToItsHandler()
        {
            var cancelled = new ProgressDialog("Berechnung", true, (s, e) =>
            {
                var worker = (BackgroundWorker)s;
                // Spins until the Cancel button sets CancellationPending, then marks the run
                // cancelled through e.Cancel.
                while (!worker.CancellationPending)
                {
                    Thread.Sleep(10);
                }
                e.Cancel = true;
            });
            using (new ModalWindows(form => { Ui.Click(form, "buttonCancel"); return true; }))
            {
                Assert.Equal(DialogResult.Cancel, cancelled.ShowDialog());
            }
            Assert.True(cancelled.OperationCancelled);

            Exception handled = null;
            // The overload taking a plain action; its exception is passed to the handler, which is
            // set before ShowDialog.
            var failing = new ProgressDialog("Laden", () => { throw new InvalidOperationException("kaputt"); });
            failing.SetExceptionHandler(ex => handled = ex);
            using (OthersClosed())
            {
                failing.ShowDialog();
            }
            Assert.True(failing.ExceptionOccured);
            Assert.Equal("kaputt", handled.Message);
        }
    }
}
