/*
 * Tests ProjectManager.NewProject with SQLite templates. A new project and its linked reference
 * and address databases are created from template files and then found attached on open. A
 * reference database that already exists keeps its content, and an existing project path is
 * refused with an IOException.
 */
using System.IO;
using BaseLibrary.Database;
using BaseLibrary.GlobalEnums;
using BaseLibrary.ProjectClasses;
using Xunit;

namespace Tests.Projects
{
    public class NewProjectTests
    {
        [Fact]
        public void CreatesAProjectWithItsLinkedDatabasesFromSQLiteTemplates()
        {
            string dir = TestFiles.NewDirectory();
            string templates = Directory.CreateDirectory(Path.Combine(dir, "Vorlagen")).FullName;
            string projectTemplate = ProjectFiles.NewProjectDb(templates, name: "Lisy.rdbs");
            string refTemplate = ProjectFiles.NewReferenceDb(templates);
            string adrTemplate = ProjectFiles.NewAddressDb(templates);
            // The template is made read-only so the test can check that the new project does not
            // inherit that attribute.
            File.SetAttributes(projectTemplate, FileAttributes.ReadOnly);
            string path = Path.Combine(dir, "Neu.rdbs"), refDb = Path.Combine(dir, "NeuRef.mdbs"), adrDb = Path.Combine(dir, "NeuAdr.mdbs");

            ProjectManager manager = ProjectManagerFactory.Create(DatabaseFormat.SQLITEV3);
            manager.NewProject(path, projectTemplate, refDb, refTemplate, adrDb, adrTemplate, LisyProjectType.Sewage);

            // Masks out all but Normal and ReadOnly, then requires Normal set and ReadOnly clear
            // on the created project.
            Assert.Equal(FileAttributes.Normal, File.GetAttributes(path) & (FileAttributes.Normal | FileAttributes.ReadOnly));
            using (Project project = manager.OpenProjectUnsafe<SewerProjectSettings>(path, LisyProjectType.Sewage, DependencyDatabases.ReferenceAndAddressDatabase))
            {
                Assert.Equal(refDb, project.ReferenceDb.Database);
                Assert.Equal(adrDb, project.AddressDb.Database);
            }
        }

        [Fact]
        public void KeepsAnExistingReferenceDatabaseAndNeverOverwritesAProject()
        {
            string dir = TestFiles.NewDirectory();
            string templates = Directory.CreateDirectory(Path.Combine(dir, "Vorlagen")).FullName;
            string projectTemplate = ProjectFiles.NewProjectDb(templates, name: "Lisy.rdbs");
            string refTemplate = ProjectFiles.NewReferenceDb(templates);
            // The existing reference database has column Alt, while the template's table has
            // Schluessel, so the check below shows which one survived.
            string refDb = ProjectFiles.Create(Path.Combine(dir, "AltRef.mdbs"), "CREATE TABLE tabAllgemein (Alt TEXT)");
            string path = Path.Combine(dir, "Neu.rdbs");
            var manager = new SQLiteProjectManager();

            manager.NewProject(path, projectTemplate, refDb, refTemplate, LisyProjectType.Sewage);
            using (var db = new SQLiteDatabaseConnection(refDb))
            {
                db.Open();
                // The column is still Alt, so NewProject did not copy the template over the
                // existing file.
                Assert.Equal("Alt", db.GetColumns("tabAllgemein")[0].ColumnName);
            }
            // The path was created by the NewProject call above, so a second creation there
            // throws.
            Assert.Throws<IOException>(() => manager.NewProject(path, projectTemplate, LisyProjectType.Sewage));
        }
    }
}
