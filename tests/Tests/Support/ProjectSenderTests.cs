/*
 * Runs the send-to-support flow end to end. A project is built as a small SQLite file. The sender
 * zips it with the chosen extra files, and the zip goes to the desktop or to the file transfer
 * tool, depending on the button the scripted handler presses. ModalWindows intercepts modal forms
 * and messages, so tests can answer dialogs and count messages. Each test uses its own temp folder
 * and redirects the desktop through XDG_DESKTOP_DIR. Dispose resets that and clears the temp zip
 * and the outbox that all tests share.
 */
using System;
using System.IO;
using System.Windows.Forms;
using BaseLibrary.Database;
using BaseLibrary;
using BaseLibrary.Dialogs;
using BaseLibrary.Misc;
using BaseLibrary.Support;
using Microsoft.Win32;
using Tests.Projects;
using Xunit;
using static Tests.Support.SupportFiles;

namespace Tests.Support
{
    public class ProjectSenderTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for every fact, so each test gets its own folder of project
        /// files.
        /// </summary>
        private readonly string dir = TestFiles.NewDirectory();
        private readonly string desktop;

        public ProjectSenderTests()
        {
            desktop = Directory.CreateDirectory(Path.Combine(dir, "Desktop")).FullName;
            // The assertions expect the sender's desktop target to resolve to this folder inside
            // the test directory, not to the real desktop.
            Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", desktop);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", null);
            // The sender stages its zip here under the project's name; one test expects it left
            // behind after a cancel, so it must be removed before the next test runs.
            File.Delete(Path.Combine(Path.GetTempPath(), "Kanalnetz.zip"));
            // Outbox is one static folder filled by the upload tests, so leftovers would break
            // later line and entry checks.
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
                // @p0 binds refDbPath; with the default empty string no reference database is
                // named, so the zip holds just the project.
                ProjectFiles.Insert(db, "INSERT INTO tabParaProjekt VALUES (@p0, '')", refDbPath);
            }
            return project;
        }

        [Fact]
        public void SendsTheChosenProjectFilesZippedToTheDesktop()
        {
            // The reference database moved along with the project: it is found beside it.
            string project = NewProject("/anderswo/Referenz.rdbs");
            // The stored path points to a missing folder, and the Referenz.rdbs entry shows the
            // sender falls back to the file of the same name beside the project.
            File.WriteAllText(Path.Combine(dir, "Referenz.rdbs"), "Referenz");
            // The drawing is never listed as an extra file; it is included because it shares the
            // project's base name.
            File.WriteAllText(Path.Combine(dir, "Kanalnetz.dwg"), "Zeichnung");
            string attachments = Directory.CreateDirectory(Path.Combine(dir, "Anhang")).FullName;
            File.WriteAllText(Path.Combine(attachments, "Bericht.txt"), "Bericht");
            var parameters = new ProjectSenderParameters();
            // A folder given as an extra file is zipped with its contents under a relative entry
            // path, here Anhang/Bericht.txt.
            parameters.AdditionalFiles.Add(attachments);

            // Answer confirms the file picker and presses the desktop button in the method dialog.
            using (new ModalWindows(Answer("buttonDesktop")))
            {
                new ProjectSender().SendProjectToSupport(project, parameters);
            }

            // ZipEntries sorts ordinally, which fixes the order of the expected array.
            Assert.Equal(new[] { "Anhang/Bericht.txt", "Kanalnetz.dwg", "Kanalnetz.rdbs", "Referenz.rdbs" },
                ZipEntries(Path.Combine(desktop, "Kanalnetz.zip")));
            // After delivery to the desktop the staged temp zip is removed.
            Assert.False(File.Exists(Path.Combine(Path.GetTempPath(), "Kanalnetz.zip")));
        }

        [Fact]
        public void FilePickerNeedsTheProjectAndListsEachFurtherFileOnce()
        {
            // The constructor checks up front that the project file exists.
            Assert.Throws<FileNotFoundException>(() => new SendProjectToSupportDialog(Path.Combine(dir, "fehlt.rdbs")));

            // A river project has no reference or address database, only its drawing.
            string project = Path.Combine(dir, "Fluss.fdbs");
            string notes = Path.Combine(dir, "Notiz.txt");
            File.WriteAllText(project, "");
            File.WriteAllText(notes, "");
            File.WriteAllText(Path.Combine(dir, "Fluss.dwg"), "");
            // The extra list holds the project again in upper case, a file twice in different
            // case, a missing file and a folder.
            var extra = new[] { project.ToUpperInvariant(), notes, notes.ToUpperInvariant(), Path.Combine(dir, "fehlt.txt"), desktop };
            using (var dialog = new SendProjectToSupportDialog(project, true, false, extra))
            {
                // Expected result: the project first, then each further file once in its first
                // spelling; the missing file is dropped and the folder kept.
                Assert.Equal(new[] { project, notes, desktop }, dialog.GetCompleteFileList());
                Assert.Equal(Path.Combine(dir, "Fluss.dwg"), dialog.DWGPath);
                // For a .fdbs project both database options are off and the reference checkbox
                // cannot be turned on.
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
                // With no scripted answer the send stops after exactly one message.
                Assert.Single(windows.Messages);
            }

            // A file already sitting at the target path blocks delivery.
            File.WriteAllText(Path.Combine(desktop, "Kanalnetz.zip"), "schon da");
            using (var windows = new ModalWindows(Answer("buttonDesktop")))
            {
                new ProjectSender().SendProjectToSupport(project);
                // Formatting with an empty argument leaves the resource text up to its
                // placeholder, so any detail after it may vary.
                Assert.StartsWith(string.Format(SupportResource.SEND_MAIL_TO_SUPPORT_ERROR, ""), windows.Messages[windows.Messages.Count - 1]);
            }
            // The existing file is not overwritten.
            Assert.Equal("schon da", File.ReadAllText(Path.Combine(desktop, "Kanalnetz.zip")));
        }

        [Fact]
        public void FileTransferManagerUploadsTheProjectAndRemoteSupportStarts()
        {
            // Points the registry's base component folder at the built test tools and sets the
            // version that later appears in the info file; disposing restores the registry.
            using (BaseComponents().Set("VersionExtended", "8.0.1"))
            using (new ProgramInformationOverride("FlussViewer", "Fluss Viewer", "1.2"))
            {
                var remoteSupport = new TeamViewerClient();
                Assert.True(remoteSupport.IsSupportToolInstalled());
                remoteSupport.StartSupportTool();

                using (new ModalWindows(Answer("buttonFTM")))
                {
                    new ProjectSender().SendProjectToSupport(NewProject());
                }
            }

            // The upload writes a companion .txt with a caller line and a source line, empty here
            // because no source is passed; another process writes it, so WaitForLines polls for
            // it.
            Assert.Equal(new[] { "Caller: Fluss Viewer 1.2", "Source: " }, WaitForLines(Path.Combine(Outbox, "Kanalnetz.zip.txt"), 2));
            string zip = Path.Combine(Outbox, "Kanalnetz.zip");
            // The upload path adds a version info entry, which the desktop zip in the first test
            // lacks.
            Assert.Equal(new[] { "CyvizaVersionInfo.txt", "Kanalnetz.rdbs" }, ZipEntries(zip));
            Assert.Equal("Basiskomponenten: 8.0.1", ZipText(zip, "CyvizaVersionInfo.txt").Trim());
        }

        [Fact]
        public void ToolsNeedTheBaseComponentsAndPassQuotedArguments()
        {
            var transfer = new FileTransferManagerClient();
            // With the registry value removed, both tools report not installed, and starting one
            // fails with the base folder message.
            using (NoBaseComponents())
            {
                Assert.False(transfer.IsSupportToolInstalled() || new TeamViewerClient().IsSupportToolInstalled());
                Assert.Equal(TextResource.COULD_NOT_FIND_BASE_COMPONENT_DIR, Assert.Throws<Exception>(() => transfer.StartSupportTool()).Message);
            }
            // The folder exists but holds no tool executables, so each call fails with its own
            // message.
            using (BaseComponents(dir))
            {
                Assert.Equal(SupportResource.COULD_NOT_FIND_TEAMVIEWER_EXE, Assert.Throws<Exception>(() => new TeamViewerClient().StartSupportTool()).Message);
                Assert.Equal(SupportResource.COULD_NOT_FIND_FTM_EXE, Assert.Throws<Exception>(() => transfer.UploadFile("x", "y")).Message);
            }

            string report = Path.Combine(dir, "Bericht 1.txt");
            File.WriteAllText(report, "Bericht");
            using (BaseComponents())
            {
                // The caller contains quotes, the source ends in a backslash and the file name has
                // a space; the written lines show all three reach the tool unchanged.
                transfer.UploadFile(report, "Hykas \"2D\"", @"C:\Projekte\");
            }
            Assert.Equal(new[] { "Caller: Hykas \"2D\"", @"Source: C:\Projekte\" }, WaitForLines(Path.Combine(Outbox, "Bericht 1.txt.txt"), 2));
            Assert.Equal("Bericht", File.ReadAllText(Path.Combine(Outbox, "Bericht 1.txt")));
        }

        [Fact]
        public void MethodDialogRecommendsByZipSizeAndOffersOnlyInstalledTools()
        {
            string project = NewProject();
            // Seeded random bytes barely compress, so the drawing keeps the zip large and the run
            // repeatable.
            var drawing = new byte[120000];
            new Random(1).NextBytes(drawing);
            File.WriteAllBytes(Path.Combine(dir, "Kanalnetz.dwg"), drawing);
            string outlook = Path.Combine(dir, "OUTLOOK.EXE");
            File.WriteAllText(outlook, "");
            string[] texts = null;
            // Registering an executable under the mail program's App Paths key makes the email
            // option count as installed.
            using (new TestKey(Registry.LocalMachine, @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\OUTLOOK.EXE").Set("", outlook))
            using (BaseComponents())
            {
                using (var dialog = new ChooseSendProjectMethodDialog(15.0, ProjectSendMethod.Mail))
                    Assert.EndsWith("(empfohlen)", Control(dialog, "buttonEMail").Text);

                // Above the mail limit the file transfer is recommended; cancelling keeps the zip.
                var parameters = new ProjectSenderParameters { MailSizeLimitMB = 0 };
                using (new ModalWindows(form =>
                {
                    if (form.Name == "ChooseSendProjectMethodDialog")
                        texts = new[] { Control(form, "buttonEMail").Text, Control(form, "buttonFTM").Text };
                    // The texts are captured before Cancel is pressed, because the form is gone
                    // afterwards.
                    return Answer("buttonCancel")(form);
                }))
                {
                    new ProjectSender().SendProjectToSupport(project, parameters);
                }
            }
            Assert.Equal(new[] { "Per E-Mail senden", "Per Dateitransfer-Manager hochladen (empfohlen)" }, texts);
            // Cancel in the method dialog keeps the staged zip; Dispose removes it.
            Assert.True(File.Exists(Path.Combine(Path.GetTempPath(), "Kanalnetz.zip")));

            // Without Outlook and the file transfer tool nothing is recommended; both are off.
            using (NoBaseComponents())
            using (var dialog = new ChooseSendProjectMethodDialog(1.25, ProjectSendMethod.Mail))
            {
                // The interpolated 1.25 uses the current culture, as the dialog's own text does.
                Assert.StartsWith($"Das gepackte Projekt ist {1.25} MB groß.", Control(dialog, "labelDescription").Text);
                Assert.Equal("Per E-Mail senden (Outlook nicht installiert)", Control(dialog, "buttonEMail").Text);
                Assert.Equal("Per Dateitransfer-Manager hochladen (Dateitransfer-Manager nicht installiert)", Control(dialog, "buttonFTM").Text);
                Assert.False(Control(dialog, "buttonEMail").Enabled || Control(dialog, "buttonFTM").Enabled);
            }
        }
    }
}
