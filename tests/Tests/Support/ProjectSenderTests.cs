using System;
using System.IO;
using System.Windows.Forms;
using BaseLibrary.Database;
using BaseLibrary.Dialogs;
using BaseLibrary.Support;
using Xunit;
using static Tests.Support.SupportFiles;

namespace Tests.Support
{
    public class ProjectSenderTests : IDisposable
    {
        private readonly string dir = TestFiles.NewDirectory();
        private readonly string desktop;

        public ProjectSenderTests()
        {
            desktop = Directory.CreateDirectory(Path.Combine(dir, "Desktop")).FullName;
            Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", desktop);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", null);
            File.Delete(Path.Combine(Path.GetTempPath(), "Kanalnetz.zip"));
            if (Directory.Exists(Outbox))
                Directory.Delete(Outbox, true);
        }

        /// <summary>A sewer project whose settings name a reference database.</summary>
        private string NewProject(string refDbPath = "")
        {
            string project = Path.Combine(dir, "Kanalnetz.rdbs");
            using (var db = new SQLiteDatabaseConnection(project))
            {
                db.Open();
                db.ExecuteCommand("CREATE TABLE tabParaProjekt (Referenzdatenbank TEXT, Adressdatenbank TEXT)");
                db.ExecuteCommand($"INSERT INTO tabParaProjekt VALUES ('{refDbPath}', '')");
            }
            return project;
        }

        [Fact]
        public void SendsTheChosenProjectFilesZippedToTheDesktop()
        {
            // The reference database moved along with the project: it is found beside it.
            string project = NewProject("/anderswo/Referenz.rdbs");
            File.WriteAllText(Path.Combine(dir, "Referenz.rdbs"), "Referenz");
            File.WriteAllText(Path.Combine(dir, "Kanalnetz.dwg"), "Zeichnung");
            string attachments = Directory.CreateDirectory(Path.Combine(dir, "Anhang")).FullName;
            File.WriteAllText(Path.Combine(attachments, "Bericht.txt"), "Bericht");
            var parameters = new ProjectSenderParameters();
            parameters.AdditionalFiles.Add(attachments);

            using (new ModalWindows(Answer("buttonDesktop")))
            {
                new ProjectSender().SendProjectToSupport(project, parameters);
            }

            Assert.Equal(new[] { "Anhang/Bericht.txt", "Kanalnetz.dwg", "Kanalnetz.rdbs", "Referenz.rdbs" },
                ZipEntries(Path.Combine(desktop, "Kanalnetz.zip")));
            Assert.False(File.Exists(Path.Combine(Path.GetTempPath(), "Kanalnetz.zip")));
        }

        [Fact]
        public void FilePickerNeedsTheProjectAndListsEachFurtherFileOnce()
        {
            Assert.Throws<FileNotFoundException>(() => new SendProjectToSupportDialog(Path.Combine(dir, "fehlt.rdbs")));

            // A river project has no reference or address database, only its drawing.
            string project = Path.Combine(dir, "Fluss.fdbs");
            string notes = Path.Combine(dir, "Notiz.txt");
            File.WriteAllText(project, "");
            File.WriteAllText(notes, "");
            File.WriteAllText(Path.Combine(dir, "Fluss.dwg"), "");
            var extra = new[] { project.ToUpperInvariant(), notes, notes.ToUpperInvariant(), Path.Combine(dir, "fehlt.txt"), desktop };
            using (var dialog = new SendProjectToSupportDialog(project, true, false, extra))
            {
                Assert.Equal(new[] { project, notes, desktop }, dialog.GetCompleteFileList());
                Assert.Equal(Path.Combine(dir, "Fluss.dwg"), dialog.DWGPath);
                Assert.False(dialog.SendRefDb || dialog.SendAdrDb || Control(dialog, "checkBoxRefDb").Enabled);
            }
        }

        [Fact]
        public void SendingEndsOnCancelAndReportsAFileInTheWay()
        {
            string project = NewProject();
            using (var windows = new ModalWindows())
            {
                new ProjectSender().SendProjectToSupport(project);
                Assert.Single(windows.Messages);
            }

            File.WriteAllText(Path.Combine(desktop, "Kanalnetz.zip"), "schon da");
            using (var windows = new ModalWindows(Answer("buttonDesktop")))
            {
                new ProjectSender().SendProjectToSupport(project);
                Assert.StartsWith(string.Format(SupportResource.SEND_MAIL_TO_SUPPORT_ERROR, ""), windows.Messages[windows.Messages.Count - 1]);
            }
            Assert.Equal("schon da", File.ReadAllText(Path.Combine(desktop, "Kanalnetz.zip")));
        }
    }
}
