/*
 * Tests opening SQLite projects through OpenProjectUnsafe and OpenProject. The cases cover
 * attaching the linked databases, refusing missing or read-only files, and asking the user for a
 * linked database that is missing. The last case checks the prototype a project type needs.
 * Dialogs are answered by a ModalWindows instance, and ProgramInformation.ProgramName is set for
 * each test and restored in Dispose.
 */
using System;
using System.IO;
using System.Windows.Forms;
using BaseLibrary.Database;
using BaseLibrary.Dialogs;
using BaseLibrary.GlobalEnums;
using BaseLibrary.Misc;
using BaseLibrary.ProjectClasses;
using Xunit;

namespace Tests.Projects
{
    public class OpenProjectTests : IDisposable
    {
        // The dialogs and the schema update build paths from the program's name.
        private readonly string programName = ProgramInformation.ProgramName;

        /// <summary>
        /// xUnit builds one instance per test and disposes it afterwards, so each test runs with
        /// "Tests" and leaves the old name behind.
        /// </summary>
        public OpenProjectTests()
        {
            ProgramInformation.ProgramName = "Tests";
        }

        public void Dispose()
        {
            ProgramInformation.ProgramName = programName;
        }

        [Fact]
        public void OpensSQLiteProjectWithItsLinkedDatabasesAttached()
        {
            string dir = TestFiles.NewDirectory();
            string refDb = ProjectFiles.NewReferenceDb(dir);
            string adrDb = ProjectFiles.NewAddressDb(dir);
            // The stored reference path is padded with spaces, yet the attached database is
            // expected at refDb, so the path is trimmed on open.
            string path = ProjectFiles.NewProjectDb(dir, " " + refDb + " ", adrDb);

            ProjectManager manager = ProjectManagerFactory.Create(path);
            using (var project = (SQLiteProject)manager.OpenProjectUnsafe<SewerProjectSettings>(path, LisyProjectType.Sewage,
                DependencyDatabases.ReferenceAndAddressDatabase))
            {
                Assert.True(project.IsOpen);
                Assert.Equal(refDb, project.ReferenceDb.Database);
                Assert.Equal(adrDb, project.AddressDb.Database);
                // These match the 'Kanal' name and the DBanzeigen value 0 that ProjectFiles writes
                // into tabParaProjekt.
                Assert.Equal("Kanal", project.ProjectSettings.ProjectName.Item1);
                Assert.False(project.ProjectSettings.PrintProjectFileName);
                // The placeholders are in mixed case, and each Process call replaces its own kind.
                // The single rows of both tables join to one row.
                string query = project.ProcessAdrDbJoinQuery(project.ProcessRefDbJoinQuery(
                    "SELECT Schluessel, Strasse FROM $REFDB$tabAllgemein, $adrdb$tabAdressen"));
                using (DbResult result = project.ProjectDb.Select(query))
                {
                    Assert.Equal(new object[] { "R1", "Hauptstrasse" }, result.DataSet.Tables[0].Rows[0].ItemArray);
                }
            }
        }

        [Fact]
        public void RefusesMissingAndReadOnlyFiles()
        {
            string dir = TestFiles.NewDirectory();
            string refDb = ProjectFiles.NewReferenceDb(dir);
            string path = ProjectFiles.NewProjectDb(dir, refDb);
            var manager = new SQLiteProjectManager();
            string missing = Path.Combine(dir, "Fehlt.rdbs");

            var notFound = Assert.Throws<FileNotFoundException>(() => manager.OpenProjectUnsafe<SewerProjectSettings>(missing, LisyProjectType.Sewage, DependencyDatabases.None));
            Assert.Contains(missing, notFound.Message);

            // Each file is made read-only in turn and reset afterwards, so exactly one file is
            // read-only per pass. ReferenceDatabase makes the open reach the reference database
            // too.
            foreach (string readOnly in new[] { path, refDb })
            {
                File.SetAttributes(readOnly, FileAttributes.ReadOnly);
                var error = Assert.Throws<IOException>(() => manager.OpenProjectUnsafe<SewerProjectSettings>(path, LisyProjectType.Sewage, DependencyDatabases.ReferenceDatabase));
                Assert.Equal(string.Format("Die Datei \"{0}\" ist schreibgeschützt.", readOnly), error.Message);
                File.SetAttributes(readOnly, FileAttributes.Normal);
            }
        }

        [Fact]
        public void MissingLinkedDatabaseAsksTheUserForAnother()
        {
            string dir = TestFiles.NewDirectory();
            string missingRef = Path.Combine(dir, "WegRef.mdbs");
            string path = ProjectFiles.NewProjectDb(dir, missingRef, Path.Combine(dir, "WegAdr.mdbs"));
            string chosenAdr = ProjectFiles.NewAddressDb(dir, "Nachbar.mdbs");
            var manager = new SQLiteProjectManager();
            // The default handler closes each window. It records a message box first and then the
            // dialog titled "Referenzdatenbank festlegen", and closing that dialog without a
            // choice ends in the exception.
            using (var w = new ModalWindows())
            {
                var error = Assert.Throws<MissingReferenceDatabaseException>(() => manager.OpenProjectUnsafe<SewerProjectSettings>(path, LisyProjectType.Sewage, DependencyDatabases.ReferenceDatabase));
                Assert.Equal($"Referenzdatenbank \"{missingRef}\" nicht gefunden.", error.Message);
                Assert.StartsWith("Die Referenzdatenbank des Projekts wurde nicht gefunden.", w.Messages[0]);
                Assert.Equal("Referenzdatenbank festlegen", w.Messages[1]);
            }

            // Recreates the reference database at the stored path. Only the address database is
            // missing now, and the handler answers its dialog.
            ProjectFiles.NewReferenceDb(dir, "WegRef.mdbs");
            Func<Form, bool> chooseAddressDb = form =>
            {
                if (form is AddressDatabaseDialog)
                {
                    // Setting DialogResult on the modal dialog closes it with OK. Any other
                    // window, such as a message box, is closed.
                    form.Controls.Find("vtbExistingAdrDbPath", true)[0].Text = chosenAdr;
                    form.DialogResult = DialogResult.OK;
                }
                else
                {
                    form.Close();
                }
                return true;
            };
            // ModalWindows is created first, so its timer is already running when the open shows
            // the dialog.
            using (new ModalWindows(chooseAddressDb))
            using (Project project = manager.OpenProjectUnsafe<SewerProjectSettings>(path, LisyProjectType.Sewage, DependencyDatabases.ReferenceAndAddressDatabase))
            {
                Assert.Equal(chosenAdr, project.AddressDb.Database);
            }
            // A separate connection shows that the chosen address path was written into the
            // project file.
            using (var db = new SQLiteDatabaseConnection(path))
            {
                db.Open();
                Assert.Equal(chosenAdr, db.ExecuteScalar("SELECT Adressdatenbank FROM tabParaProjekt"));
            }
        }

        [Fact]
        public void CheckedOpenFirstUpdatesTheSchemaFromTheProjectTypesPrototype()
        {
            string path = ProjectFiles.NewProjectDb(TestFiles.NewDirectory());
            ProjectManager manager = ProjectManagerFactory.Create(path);

            // The checked open for River needs the prototype system/Fluss.mdb, which the build
            // output does not contain, so it throws and names that file.
            var error = Assert.Throws<FileNotFoundException>(() => manager.OpenProject<SewerProjectSettings>(path, LisyProjectType.River, DependencyDatabases.None));
            Assert.Contains(Path.Combine("system", "Fluss.mdb"), error.Message);
            // With type None the same file opens without any prototype.
            using (Project project = manager.OpenProject<SewerProjectSettings>(path, LisyProjectType.None, DependencyDatabases.None))
            {
                Assert.True(project.IsOpen);
            }
        }

    }
}
