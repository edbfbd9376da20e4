/*
 * Drives ProjectSender.SendProjectToSupport for an empty project file. The first window that opens
 * is taken as the send dialog. The private contextMenu field of its split button is read through
 * reflection, the button is clicked, and the menu's items and position are recorded. The first
 * item is then run. The window it opens is closed, and after it the send dialog, so
 * SendProjectToSupport returns after exactly two windows.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BaseLibrary.Support;
using Xunit;

namespace Tests.Ui
{
    public class SplitButtonTests
    {
        [Fact]
        public void SplitButtonOpensItsMenuBelowItselfAndRunsTheChosenItem()
        {
            string project = Path.Combine(TestFiles.NewDirectory(), "Fluss.fdbs");
            File.WriteAllText(project, "");
            string[] items = null;
            bool menuBelowButton = false;
            Form sendDialog = null;
            using (var w = new ModalWindows(form =>
            {
                if (sendDialog == null)
                {
                    sendDialog = form;
                    var split = Ui.Find<Button>(form, "splitButtonAdd");
                    var menu = (ContextMenuStrip)split.GetType().GetField("contextMenu", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(split);
                    split.PerformClick();
                    items = menu.Items.Cast<ToolStripItem>().Select(i => i.Text).ToArray();
                    // The menu must be open and its top must equal the screen Y of the button's
                    // lower edge.
                    menuBelowButton = menu.Visible && menu.Top == split.PointToScreen(new Point(0, split.Height)).Y;
                    // Deferred so this callback returns first; the item opens another window,
                    // which this callback handles in its second branch.
                    form.BeginInvoke((Action)(() => menu.Items[0].PerformClick()));
                }
                else
                {
                    form.Close();
                    // Closing the send dialog is queued so it happens after the inner window has
                    // closed.
                    sendDialog.BeginInvoke((Action)sendDialog.Close);
                }
                return true;
            }))
            {
                new ProjectSender().SendProjectToSupport(project);
                Assert.Equal(2, w.Messages.Count);
            }
            Assert.Equal(new[] { "Dateien hinzufügen...", "Verzeichnis hinzufügen..." }, items);
            Assert.True(menuBelowButton);
        }
    }
}
