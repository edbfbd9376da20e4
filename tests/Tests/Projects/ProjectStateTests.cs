using System.IO;
using BaseLibrary.GlobalEnums;
using BaseLibrary.ProjectClasses;
using Xunit;

namespace Tests.Projects
{
    public class ProjectStateTests
    {
        private static Project Open(string path)
        {
            return new SQLiteProjectManager().OpenProjectUnsafe<SewerProjectSettings>(path, LisyProjectType.Sewage, DependencyDatabases.None);
        }

        [Fact]
        public void SnapshotKeepsOrRejectsEdits()
        {
            string path = ProjectFiles.NewProjectDb(TestFiles.NewDirectory());
            string snapshot = path + "_snapshot";
            using (Project project = Open(path))
            {
                Assert.True(project.InitSnapshotSystem());
                Assert.False(project.HasEdits());

                project.ProjectDb.ExecuteCommand("INSERT INTO Haltungen VALUES ('H1')");
                Assert.True(project.HasEdits());
                project.RejectEdits();
                Assert.Equal(0L, project.ProjectDb.ExecuteScalar("SELECT COUNT(*) FROM Haltungen"));
                Assert.False(project.HasEdits());

                project.ProjectDb.ExecuteCommand("INSERT INTO Haltungen VALUES ('H2')");
                project.SaveEdits();
                Assert.False(project.HasEdits());
                project.RejectEdits();
                Assert.Equal("H2", project.ProjectDb.ExecuteScalar("SELECT Name FROM Haltungen"));

                // The snapshot is locked by its owner: a second instance of the project gets none.
                using (Project other = Open(path))
                {
                    Assert.False(other.InitSnapshotSystem());
                }
                Assert.True(File.Exists(snapshot));
            }
            Assert.False(File.Exists(snapshot));

            // A deleted snapshot is no longer owned.
            using (Project project = Open(path))
            using (var strategy = new SingleProjectSnapshotStrategy(project))
            {
                strategy.CreateSnapshot();
                strategy.DeleteSnapshot();
                Assert.False(strategy.IsSnapshotOwner());
            }
        }

        [Fact]
        public void TellsWhetherAProjectIsOpen()
        {
            // Under Mono a held lock file can still be deleted, so "open in another program"
            // cannot be seen here; the check's other answers can.
            string path = ProjectFiles.NewProjectDb(TestFiles.NewDirectory());
            string lockFile = Path.ChangeExtension(path, ".ldbs");
            var manager = new SQLiteProjectManager();

            using (Open(path))
            {
                Assert.True(File.Exists(lockFile));
            }
            Assert.False(manager.IsProjectOpen(path));

            // A lock file left by a program that ended is removed.
            File.WriteAllText(lockFile, "");
            Assert.False(manager.IsProjectOpen(path));
            Assert.False(File.Exists(lockFile));
        }
    }
}
