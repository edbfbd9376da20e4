/*
 * Runs the backup dialog on a real project through ModalWindows. The Backup helper enters the
 * target folder and lets the test set options. It then queues the backup click and records the
 * dialog result before closing. Other forms, except the progress dialog, are closed, and their
 * messages are collected.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Windows.Forms;
using BaseLibrary.Database;
using BaseLibrary.Dialogs;
using BaseLibrary.ProjectClasses;
using Xunit;

namespace Tests.Ui
{
    public class BackupDialogTests
    {
        /// <summary>The dialog's result right after the backup button's work, before any close.</summary>
        private DialogResult afterBackup;

        private ModalWindows Backup(string target, Action<Form> choose)
        {
            return new ModalWindows(form =>
            {
                if (form is BackupDialog)
                {
                    Ui.Find<TextBox>(form, "validatingTextBoxDir").Text = target;
                    choose(form);
                    // BeginInvoke defers the click until the dialog's message loop is running, so
                    // the backup acts on a shown form.
                    form.BeginInvoke((Action)(() =>
                    {
                        Ui.Click(form, "buttonDoBackup");
                        // The result is read before Close, because closing a modal form can change
                        // it.
                        afterBackup = form.DialogResult;
                        form.Close();
                    }));
                }
                else if (!(form is ProgressDialog))
                {
                    form.Close();
                }
                return true;
            });
        }

        [Fact]
        public void BacksUpTheProjectWithItsDatabasesIntoAZip()
        {
            string dir = TestFiles.NewDirectory(), target = TestFiles.NewDirectory();
            using (Project project = Ui.Open(Ui.NewProject(dir)))
            using (var w = Backup(target, form => Ui.Find<CheckBox>(form, "checkBoxZipFiles").Checked = true))
            {
                new BackupDialog(project).ShowDialog();
                // This message is the success outcome; the second test expects an error message
                // instead.
                Assert.Equal("Die Sicherung wurde erfolgreich erstellt.", w.Messages.Last());
            }
            // A successful backup leaves DialogResult at Cancel, while the failing one leaves
            // None.
            Assert.Equal(DialogResult.Cancel, afterBackup);
            string zip = Directory.GetFiles(target, "Net.zip", SearchOption.AllDirectories).Single();
            // The zip sits alone in its folder, so no unzipped copies are left behind.
            Assert.Single(Directory.GetFileSystemEntries(Path.GetDirectoryName(zip)));
            using (ZipArchive archive = ZipFile.OpenRead(zip))
            {
                Assert.Equal(new[] { "Net.rdbs", "NetAdr.mdbs", "NetRef.mdbs" }, archive.Entries.Select(e => e.FullName).OrderBy(n => n));
            }
        }

        [Fact]
        public void AdjustsTheCopiedProjectAndReportsAMissingResultFile()
        {
            string dir = TestFiles.NewDirectory(), target = TestFiles.NewDirectory();
            string projectPath = Ui.NewProject(dir);
            Directory.CreateDirectory(Path.Combine(dir, "Net.Ergebnisse"));
            File.WriteAllText(Path.Combine(dir, "Net.Ergebnisse", "Lauf1.erg"), "1");
            var states = new List<bool>();
            Action<Form> choose = form =>
            {
                CheckBox pro = Ui.Find<CheckBox>(form, "checkBoxProDb"), refDb = Ui.Find<CheckBox>(form, "checkBoxRefDb"), adr = Ui.Find<CheckBox>(form, "checkBoxAdrDb");
                RadioButton yes = Ui.Find<RadioButton>(form, "radioButtonAdjustYes"), no = Ui.Find<RadioButton>(form, "radioButtonAdjustNo");
                pro.Checked = false;
                // With the project database unchecked, both adjust buttons are disabled and
                // neither is checked: the first three false values.
                states.AddRange(new[] { yes.Enabled, no.Enabled, yes.Checked || no.Checked });
                pro.Checked = true;
                refDb.Checked = adr.Checked = false;
                // Without reference and address databases, "yes" stays disabled and "no" is
                // checked.
                states.AddRange(new[] { yes.Enabled, no.Checked });
                refDb.Checked = true;
                // Checking the reference database selects "yes", the final true.
                states.Add(yes.Checked);
                Ui.Find<CheckBox>(form, "checkBoxLTS").Checked = true;
            };
            using (Project project = Ui.Open(projectPath))
            using (var w = Backup(target, choose))
            {
                new BackupDialog(project).ShowDialog();
                // With checkBoxLTS on and a result file present, the test expects the backup to
                // end with this error, and DialogResult stays None.
                Assert.StartsWith("Bei der Sicherung ist ein Fehler aufgetreten: ", w.Messages.Last());
            }
            Assert.Equal(DialogResult.None, afterBackup);
            Assert.Equal(new[] { false, false, false, false, true, true }, states);
            string copy = Directory.GetFiles(target, "Net.rdbs", SearchOption.AllDirectories).Single();
            using (var db = new SQLiteDatabaseConnection(copy))
            {
                db.Open();
                // The copy's reference path is rewritten to its own folder, while the address path
                // still points to the original, since that option was unchecked.
                Assert.Equal(Path.Combine(Path.GetDirectoryName(copy), "NetRef.mdbs"), db.ExecuteScalar("SELECT Referenzdatenbank FROM tabParaProjekt"));
                Assert.Equal(Path.Combine(dir, "NetAdr.mdbs"), db.ExecuteScalar("SELECT Adressdatenbank FROM tabParaProjekt"));
            }
        }
    }
}
