/*
 * Drives the address-database, reference-database and database-format dialogs through ModalWindows
 * callbacks. The callbacks find controls by name, set or click them, and then close the form.
 * Every test except the format one runs under a ProgramInformationOverride and uses a fresh
 * project that Ui.NewProject creates in a new directory. Each test then asserts the dialog's
 * result and the path or format it kept. Confirm is the shared route for dialogs that only need OK
 * pressed. The reference tests also check the messages shown while a database is chosen, and that
 * a newly created reference database is a byte copy of the program's SQLite template.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BaseLibrary.Database;
using BaseLibrary.Dialogs;
using BaseLibrary.Misc;
using Xunit;

namespace Tests.Ui
{
    public class DatabaseDialogTests
    {
        /// <summary>
        /// Shows the dialog modally while the callback presses buttonOK and then closes the form.
        /// If OK accepted the input, ShowDialog returns OK. If the dialog refused it, the explicit
        /// Close ends the modal loop with Cancel, which the refusal tests assert.
        /// </summary>
        private static DialogResult Confirm(Form dialog)
        {
            using (new ModalWindows(form =>
            {
                Ui.Click(form, "buttonOK");
                form.Close();
                return true;
            }))
            {
                return dialog.ShowDialog();
            }
        }

        [Fact]
        public void CreatesANewAddressDatabaseBesideTheProjectAndChoosesAnExistingReferenceDatabase()
        {
            using (new ProgramInformationOverride("UiTests"))
            {
                string dir = TestFiles.NewDirectory();
                string project = Ui.NewProject(dir);

                // An empty starting path: after OK the dialog reports NetAdr.mdbs in the project's
                // own folder.
                var adrDialog = new AddressDatabaseDialog(project, "");
                Assert.Equal(DialogResult.OK, Confirm(adrDialog));
                Assert.Equal(Path.Combine(dir, "NetAdr.mdbs"), adrDialog.AdrDbPath);

                string refDb = Path.Combine(dir, "NetRef.mdbs");
                var refDialog = new ReferenceDatabaseDialog(project, refDb);
                Assert.Equal(DialogResult.OK, Confirm(refDialog));
                Assert.Equal(refDb, refDialog.RefDbPath);
                // The template path names the .mdb template under the program's system folder,
                // even though an existing database was chosen.
                Assert.Equal(Path.Combine(Paths.ProgramBasePath, "system", "LisyRefL.mdb"), refDialog.RefDbTemplatePath);
            }
        }

        [Fact]
        public void CreatingAMissingReferenceDatabaseCopiesTheSQLiteTemplateOfTheProgramAndLinksTheCopy()
        {
            using (new ProgramInformationOverride("UiTests"))
            {
                string dir = TestFiles.NewDirectory();
                string project = Ui.NewProject(dir);
                string system = Path.Combine(Paths.ProgramBasePath, "system");
                string template = Path.Combine(system, "LisyRefL.mdbs");
                string created = Path.Combine(dir, "NeuRef.mdbs");
                Directory.CreateDirectory(system);
                // Moving the project's NetRef.mdbs into the system folder does two things. It
                // supplies the SQLite template, and it leaves the project without its reference
                // database, so opening the project brings up the reference dialog handled below.
                File.Move(Path.Combine(dir, "NetRef.mdbs"), template);
                try
                {
                    using (new ModalWindows(form =>
                    {
                        // Only the reference dialog is filled in; any other window that opens is
                        // just closed.
                        if (form is ReferenceDatabaseDialog)
                        {
                            Ui.Find<RadioButton>(form, "radioButtonNewRefDb").Checked = true;
                            Ui.Find<TextBox>(form, "vtbNewRefDbPath").Text = created;
                            Ui.Click(form, "buttonOK");
                        }
                        form.Close();
                        return true;
                    }))
                    using (var opened = Ui.Open(project))
                    {
                        // The opened project is linked to the newly created file, not to the
                        // template.
                        Assert.Equal(created, opened.ReferenceDb.Database);
                    }
                    // The new database must be an exact byte copy of the template.
                    Assert.Equal(File.ReadAllBytes(template), File.ReadAllBytes(created));
                }
                finally
                {
                    // The template lives in the program folder shared by all tests, so it is
                    // removed even when an assertion fails.
                    File.Delete(template);
                }
            }
        }

        [Fact]
        public void KeepsAGivenNewPathAndRefusesPathsThatDoNotExist()
        {
            using (new ProgramInformationOverride("UiTests"))
            {
                string dir = TestFiles.NewDirectory();
                string notYetCreated = Path.Combine(dir, "Neu.rdbs");
                string wanted = Path.Combine(dir, "Gemeinsam.mdbs");
                // Neither the project path nor the wanted reference path exists yet; the dialog
                // still accepts the wanted path as it was given.
                var given = new ReferenceDatabaseDialog(notYetCreated, wanted);
                Assert.Equal(DialogResult.OK, Confirm(given));
                Assert.Equal(wanted, given.RefDbPath);
                // A path whose folder does not exist is refused, so the closing callback turns the
                // dialog's result into Cancel.
                var noFolder = new ReferenceDatabaseDialog(notYetCreated, Path.Combine(dir, "fehlt", "Ref.mdbs"));
                Assert.Equal(DialogResult.Cancel, Confirm(noFolder));

                string project = Ui.NewProject(dir);
                // The address dialog likewise refuses a database file that does not exist.
                var missing = new AddressDatabaseDialog(project, Path.Combine(dir, "Weg.mdbs"));
                Assert.Equal(DialogResult.Cancel, Confirm(missing));
            }
        }
    
        [Fact]
        public void ChoosingAnExistingReferenceDatabaseRefusesAddressAndOtherDatabases()
        {
            using (new ProgramInformationOverride("UiTests"))
            {
                string dir = TestFiles.NewDirectory();
                string project = Ui.NewProject(dir);
                // Three picks in order: an address database, a file of the other kind, and finally
                // the real reference database. Only the last should be accepted.
                var picks = new Queue<string>(new[] { "NetAdr.mdbs", "Net.rdbs", "NetRef.mdbs" }.Select(f => Path.Combine(dir, f)));
                var texts = new List<string>();
                var dialog = new ReferenceDatabaseDialog(project, "");
                using (var w = new ModalWindows(form =>
                {
                    if (form == dialog)
                    {
                        Ui.Find<RadioButton>(form, "radioButtonExistingRefDb").Checked = true;
                        // Deferred with BeginInvoke so the clicks run once the dialog's own
                        // message loop is running and this callback has returned. Each click opens
                        // a file dialog, which reenters this callback.
                        form.BeginInvoke((Action)(() =>
                        {
                            while (picks.Count > 0)
                            {
                                // Each click shows a file dialog, answered by the DialogForm
                                // branch below. The loop stops once all three paths have been
                                // dequeued.
                                Ui.Click(form, "buttonChooseExistingRefDb");
                                texts.Add(Ui.Find<TextBox>(form, "vtbExistingRefDbPath").Text);
                            }
                            Ui.Click(form, "buttonOK");
                            form.Close();
                        }));
                    }
                    else if (form.GetType().Name == "DialogForm")
                    {
                        // The editable combo box of the file dialog is the file name field; it
                        // receives the next path before Open is pressed.
                        form.Controls.OfType<ComboBox>().Single(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = picks.Dequeue();
                        form.Controls.OfType<Button>().Single(b => b.Text == "Open").PerformClick();
                    }
                    else
                    {
                        // Windows other than the two above, the refusal messages, are closed so
                        // the next pick can go on.
                        form.Close();
                    }
                    return true;
                }))
                {
                    Assert.Equal(DialogResult.OK, dialog.ShowDialog());
                    // Entries are recorded per opened window in order: the reference dialog, then
                    // a file dialog and a refusal for each wrong pick. That puts the two refusals
                    // at indexes 2 and 4.
                    Assert.Contains("Nachbarschaftsdatenbank und keine Referenzdatenbank", w.Messages[2]);
                    Assert.Contains("keine gültige Referenzdatenbank", w.Messages[4]);
                }
                // The path box stays empty after both refused picks and holds the path only after
                // the accepted third one.
                Assert.Equal(new[] { "", "", Path.Combine(dir, "NetRef.mdbs") }, texts);
                Assert.Equal(Path.Combine(dir, "NetRef.mdbs"), dialog.RefDbPath);
            }
        }

        [Fact]
        public void ChoosesTheProjectDatabaseFormatOrKeepsTheDefaultOnCancel()
        {
            // No format passed in; clicking the SQLite button both closes the dialog with OK and
            // selects SQLITEV3.
            var dialog = new ChooseProjectDatabaseFormat();
            using (new ModalWindows(form => { Ui.Click(form, "buttonSQLite"); return true; }))
            {
                Assert.Equal(DialogResult.OK, dialog.ShowDialog());
            }
            Assert.Equal(DatabaseFormat.SQLITEV3, dialog.GetSelectedDatabaseFormat());

            // The format given to the constructor survives a cancel unchanged.
            var cancelled = new ChooseProjectDatabaseFormat(DatabaseFormat.SQLITEV3);
            using (new ModalWindows(form => { Ui.Click(form, "buttonCancel"); return true; }))
            {
                Assert.Equal(DialogResult.Cancel, cancelled.ShowDialog());
            }
            Assert.Equal(DatabaseFormat.SQLITEV3, cancelled.GetSelectedDatabaseFormat());
        }
    }
}
