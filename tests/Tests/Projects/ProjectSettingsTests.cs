/*
 * Checks that project settings survive a close and reopen, and that sewer and water settings each
 * read and write the project name in their own parameter table. The first test edits settings
 * through an open Project and inspects the raw columns after reopening. The second drives
 * ReadSettings and WriteSettings directly on a bare connection through Read, which first writes
 * the same stored name into both tables so that each settings class parses identical input.
 */
using System;
using BaseLibrary.Database;
using BaseLibrary.GlobalEnums;
using BaseLibrary.ProjectClasses;
using Xunit;

namespace Tests.Projects
{
    public class ProjectSettingsTests
    {
        [Fact]
        public void ClosingAProjectWritesItsSettingsForTheNextOpen()
        {
            string path = ProjectFiles.NewProjectDb(TestFiles.NewDirectory());
            var manager = new SQLiteProjectManager();
            // No save is called here, yet the values are found after reopening, so they reach the
            // database when the project is disposed.
            using (Project project = manager.OpenProjectUnsafe<SewerProjectSettings>(path, LisyProjectType.Sewage, DependencyDatabases.None))
            {
                project.ProjectSettings.ProjectName = Tuple.Create("Kanalnetz", "Nr. 7");
                project.ProjectSettings.PrintProjectFileName = true;
            }
            using (Project project = manager.OpenProjectUnsafe<SewerProjectSettings>(path, LisyProjectType.Sewage, DependencyDatabases.None))
            {
                Assert.Equal(Tuple.Create("Kanalnetz", "Nr. 7"), project.ProjectSettings.ProjectName);
                Assert.True(project.ProjectSettings.PrintProjectFileName);
                // The name pair is kept in one column, with its two parts joined by a newline.
                Assert.Equal("Kanalnetz\nNr. 7", project.ProjectDb.ExecuteScalar("SELECT Projektbezeichnung FROM tabParaProjekt"));
                // After the round trip the address-database column holds a single space, not an
                // empty string.
                Assert.Equal(" ", project.ProjectDb.ExecuteScalar("SELECT Adressdatenbank FROM tabParaProjekt"));
            }
        }

        /// <summary>
        /// Binds one parameter to both UPDATE statements, so the sewer and water name columns get
        /// the same text. It then lets the given settings object read the database and returns that
        /// object, so that each assertion can check one parsed field.
        /// </summary>
        private static ProjectSettings Read(ProjectSettings settings, SQLiteDatabaseConnection db, string storedName)
        {
            using (var cmd = db.CreateCommand("UPDATE tabParaProjekt SET Projektbezeichnung = @n; UPDATE tabWVParaProjekt SET Projektbez = @n"))
            {
                cmd.Parameters.Add(db.CreateParameter("@n", storedName));
                cmd.ExecuteNonQuery();
            }
            settings.ReadSettings(db);
            return settings;
        }

        [Fact]
        public void SewerAndWaterSettingsReadTheirOwnTablesAndNameForms()
        {
            // The second argument is the reference database path stored with the project; here it
            // is a literal pair of double quotes.
            string path = ProjectFiles.NewProjectDb(TestFiles.NewDirectory(), "\"\"");
            using (var db = new SQLiteDatabaseConnection(path))
            {
                db.Open();
                string longName = new string('a', 50) + "Teil 2";
                // A stored name without a newline is split after 50 characters: the 50 'a's become
                // the first part and "Teil 2" the second.
                Assert.Equal(Tuple.Create(new string('a', 50), "Teil 2"), Read(new SewerProjectSettings(), db, longName).ProjectName);
                // A lone newline gives two empty parts.
                Assert.Equal(Tuple.Create("", ""), Read(new SewerProjectSettings(), db, "\n").ProjectName);
                // Sewer settings return the stored reference path unchanged, quotes included.
                Assert.Equal("\"\"", Read(new SewerProjectSettings(), db, "x").ReferenceDbPath);

                // Water settings trim each line and keep only the first two, so " Netz \n Zone 1
                // \nRest" becomes ("Netz", "Zone 1") and "Rest" is dropped.
                var water = Read(new WaterProjectSettings(), db, " Netz \n Zone 1 \nRest");
                Assert.Equal(Tuple.Create("Netz", "Zone 1"), water.ProjectName);
                // For the same database, water settings give an empty reference path.
                Assert.Equal("", water.ReferenceDbPath);
                water.ProjectName = Tuple.Create("", "");
                water.WriteSettings(db);
                // Two empty parts are written back as just the separating newline.
                Assert.Equal("\n", db.ExecuteScalar("SELECT Projektbez FROM tabWVParaProjekt"));

                // Sewer settings need their row in tabParaProjekt, water settings theirs in tabWVParaProjekt.
                db.ExecuteCommand("DELETE FROM tabWVParaProjekt");
                // Water reading fails although tabParaProjekt still has its row, so only the table
                // of its own kind counts.
                Assert.Throws<DatabaseException>(() => new WaterProjectSettings().ReadSettings(db));
                db.ExecuteCommand("DELETE FROM tabParaProjekt");
                Assert.Throws<DatabaseException>(() => new SewerProjectSettings().ReadSettings(db));
            }
        }
    }
}
