/*
 * Checks that an open SQLite sewer project links and unlinks its reference and address databases,
 * and refuses a database of the wrong kind while keeping the one already linked. Each test builds
 * fresh files in a new directory through ProjectFiles, opens the project with OpenProjectUnsafe
 * and reads the result back through the project, its settings, the attached-database paths and the
 * tabParaProjekt row.
 */
using System;
using System.IO;
using BaseLibrary.Database;
using BaseLibrary.GlobalEnums;
using BaseLibrary.ProjectClasses;
using Xunit;

namespace Tests.Projects
{
    public class LinkDatabaseTests
    {
        [Fact]
        public void LinksAndUnlinksReferenceAndAddressDatabasesOfAnOpenProject()
        {
            string dir = TestFiles.NewDirectory();
            string refDb = ProjectFiles.NewReferenceDb(dir);
            string adrDb = ProjectFiles.NewAddressDb(dir);
            string path = ProjectFiles.NewProjectDb(dir);

            // The project file holds no links and is opened with DependencyDatabases.None, so
            // nothing is attached until the two Set calls below.
            using (var project = (SQLiteProject)ProjectManagerFactory.Create(path)
                .OpenProjectUnsafe<SewerProjectSettings>(path, LisyProjectType.Sewage, DependencyDatabases.None))
            {
                project.SetReferenceDb(refDb);
                project.SetAddressDb(adrDb);

                Assert.True(project.IsReferenceDatabaseAttached() && project.IsAddressDatabaseAttached());
                Assert.Equal(refDb, project.ProjectSettings.ReferenceDbPath);
                // The placeholders are written in different case, $RefDb$ and $ADRDB$. The cross
                // join of tabAllgemein (one row) and tabAdressen (one row) counts 1 × 1 = 1, and
                // it runs only if both databases are attached.
                string query = project.ProcessRefDbJoinQuery("SELECT COUNT(*) FROM $RefDb$tabAllgemein, ") +
                               project.ProcessAdrDbJoinQuery("$ADRDB$tabAdressen");
                Assert.Equal(1L, project.ProjectDb.ExecuteScalar(query));

                // An empty path unlinks. The stored column then reads as DBNull, not as an empty
                // string.
                project.SetReferenceDb("");
                Assert.False(project.IsReferenceDatabaseAttached());
                Assert.Null(project.ReferenceDb);
                Assert.Equal(DBNull.Value, project.ProjectDb.ExecuteScalar("SELECT Referenzdatenbank FROM tabParaProjekt"));
            }
        }

        [Fact]
        public void RefusesADatabaseOfTheOtherKindAndKeepsTheLinkedOne()
        {
            string dir = TestFiles.NewDirectory();
            string refDb = ProjectFiles.NewReferenceDb(dir);
            string adrDb = ProjectFiles.NewAddressDb(dir);
            string otherRef = ProjectFiles.NewReferenceDb(dir, "ZweitRef.mdbs");
            // Both links are stored in the project, and
            // DependencyDatabases.ReferenceAndAddressDatabase attaches both on open.
            string path = ProjectFiles.NewProjectDb(dir, refDb, adrDb);

            using (var project = (SQLiteProject)ProjectManagerFactory.Create(path)
                .OpenProjectUnsafe<SewerProjectSettings>(path, LisyProjectType.Sewage, DependencyDatabases.ReferenceAndAddressDatabase))
            {
                var projectDb = (SQLiteDatabaseConnection)project.ProjectDb;
                // Both wrong-kind calls throw ArgumentException. The assertions after them show
                // that the earlier attachments survive the refusals.
                var error = Assert.Throws<ArgumentException>(() => project.SetReferenceDb(adrDb));
                Assert.Equal($"Die Datenbank \"{adrDb}\" ist keine gültige Referenzdatenbank.", error.Message);
                Assert.Throws<ArgumentException>(() => project.SetAddressDb(refDb));
                Assert.Equal(refDb, projectDb.GetAttachedDatabasePath("RefDb"));
                Assert.Equal(adrDb, projectDb.GetAttachedDatabasePath("AdrDb"));

                project.SetReferenceDb(otherRef);
                // The alias is looked up as "refdb" here but as "RefDb" above, so the lookup is
                // expected to ignore case.
                Assert.Equal(otherRef, projectDb.GetAttachedDatabasePath("refdb"));
                Assert.Equal(otherRef, project.ProjectDb.ExecuteScalar("SELECT Referenzdatenbank FROM tabParaProjekt"));
            }
        }
    }
}
