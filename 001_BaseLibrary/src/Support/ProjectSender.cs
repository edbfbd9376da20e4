/*
 * Bundles project databases, log files and a generated version info file into a ZIP in the temp
 * folder and hands it to support. The public path lets the user pick files in a dialog first,
 * while the two internal paths for failed database migrations collect fixed file names themselves.
 * All three add the version info file and zip behind a progress dialog. Only when zipping raised
 * no exception does the user choose between mail, file transfer upload or moving the archive to
 * the desktop, with the archive size deciding the suggested choice.
 */
using System.Windows.Forms;
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using BaseLibrary.Dialogs;
using BaseLibrary.OfficeTools;
using BaseLibrary.IO;
using BaseLibrary.Misc;

namespace BaseLibrary.Support
{
    /// <summary>
    /// Options for the public send path; the internal migration paths use a fresh instance only for
    /// its default mail size limit.
    /// </summary>
    public class ProjectSenderParameters
    {
        /// <summary>
        /// Lässt einstellen, ob die ADR-DB bereits vorausgewählt werden soll, wenn der SendProject-Dialog aufgerufen wird.
        /// </summary>
        public bool PreSelectAdrDb { get; set; }

        /// <summary>
        /// Lässt einstellen, ob die DWG-Datei bereits vorausgewählt werden soll, wenn der SendProject-Dialog aufgerufen wird.
        /// </summary>
        public bool PreSelectDWG { get; set; }

        /// <summary>
        /// Legt fest, ab welcher ZIP-Größe statt des E-Mail-Sendens der FileTransferManager vorgeschlagen wird. Standard: 15 MB.
        /// </summary>
        public long MailSizeLimitMB { get; set; }

        /// <summary>
        /// Fügt ZIP-Archiven, die am Support geschickt werden sollen, zusätzliche Dateien hinzu.
        /// </summary>
        public List<string> AdditionalFiles { get; private set; }

        /// <summary>
        /// Defaults: no address database preselected, the drawing file preselected, a 15 MB limit
        /// and no additional files.
        /// </summary>
        public ProjectSenderParameters()
        {
            PreSelectAdrDb = false;
            PreSelectDWG = true;
            MailSizeLimitMB = 15;
            AdditionalFiles = new List<string>();
        }
    }

    /// <summary>
    /// Holds no state; each call builds its own dialogs and clients.
    /// </summary>
    public class ProjectSender
    {

        public void SendProjectToSupport(string projectDbPath)
        {
            SendProjectToSupport(projectDbPath, new ProjectSenderParameters());
        }

        public void SendProjectToSupport(string projectDbPath, ProjectSenderParameters parameters)
        {
            using SendProjectToSupportDialog dialog = new SendProjectToSupportDialog(projectDbPath, parameters.PreSelectAdrDb, parameters.PreSelectDWG, parameters.AdditionalFiles);
            // Cancelling the selection dialog ends the call before anything is zipped or sent.
            if (dialog.ShowDialog() != DialogResult.OK)
                return;

            string targetZipPath = GetTargetZipPath(projectDbPath);

            List<string> filesToZip = dialog.GetCompleteFileList();

            //! ### Versionsinformationen Datei hinzufügen
            filesToZip.Add(CreateVersionInfoFile());

            // A failed zip has already been reported through ExceptionHandler, so nothing is sent;
            // on this path recipient and subject are passed empty.
            if (ZipFiles(filesToZip, targetZipPath))
                SendZipFileToSupport(targetZipPath, "", "", parameters.MailSizeLimitMB);
        }

        /// <summary>
        /// Sendet einen Fehlerzustand an den Support, der aufgetreten ist, als der Versuch der Datenmigration von db800 (Firebird) auf das neue SQLite-Format fehlgeschlagen ist.
        /// </summary>
        internal void SendProjectAfterDb800Fail(string projectDbPath, string refDbPath, string adrDbPath)
        {
            List<string> filesToZip = new List<string>();
            filesToZip.Add(projectDbPath);
            // Log files are added by naming convention, the database path plus a suffix; whether
            // they exist is not checked here.
            filesToZip.Add(projectDbPath + "_synclog.txt");
            if (!string.IsNullOrWhiteSpace(refDbPath))
            {
                filesToZip.Add(refDbPath);
                filesToZip.Add(refDbPath + "_synclog.txt");
            }
            // The address database is skipped when its path equals the reference database path,
            // compared case-insensitively, so the same database and log are not listed twice.
            if (!string.IsNullOrWhiteSpace(adrDbPath)
                && !adrDbPath.Equals(refDbPath, StringComparison.CurrentCultureIgnoreCase))
            {
                filesToZip.Add(adrDbPath);
                filesToZip.Add(adrDbPath + "_synclog.txt");
            }

            //! ### Versionsinformationen Datei hinzufügen
            filesToZip.Add(CreateVersionInfoFile());

            string targetZipPath = GetTargetZipPath(projectDbPath);

            // The subject also serves as the source text when the file transfer upload is chosen.
            if (ZipFiles(filesToZip, targetZipPath))
                SendZipFileToSupport(targetZipPath, "support@supportdesk.example", SupportResource.DB800_UPDATE_ERROR_SUBJECT, new ProjectSenderParameters().MailSizeLimitMB);
        }

        /// <summary>
        /// Sendet einen Fehlerzustand an den Support, der aufgetreten ist, als der Versuch der Migration von einer nicht-SQLite-Datenbank auf das neue SQLite-Format fehlgeschlagen ist.
        /// </summary>
        internal void SendProjectAfterSQLiteConversionFail(string projectDbPath, string refDbPath, string adrDbPath)
        {
            List<string> filesToZip = new List<string>();
            filesToZip.Add(projectDbPath);
            filesToZip.Add(projectDbPath + "_convertlog.txt");
            if (!string.IsNullOrWhiteSpace(refDbPath))
            {
                filesToZip.Add(refDbPath);
                filesToZip.Add(refDbPath + "_convertlog.txt");
            }
            if (!string.IsNullOrWhiteSpace(adrDbPath))
            {
                filesToZip.Add(adrDbPath);
                filesToZip.Add(adrDbPath + "_convertlog.txt");
            }

            //! ### Versionsinformationen Datei hinzufügen
            filesToZip.Add(CreateVersionInfoFile());

            string targetZipPath = GetTargetZipPath(projectDbPath);

            if (ZipFiles(filesToZip, targetZipPath))
                SendZipFileToSupport(targetZipPath, "support@supportdesk.example", SupportResource.SQLITE_CONVERSION_ERROR_SUBJECT, new ProjectSenderParameters().MailSizeLimitMB);
        }        

        /// <summary>
        /// Any exception from the chosen send step, including a failed move to the desktop, is
        /// shown in a message box instead of reaching the caller.
        /// </summary>
        private void SendZipFileToSupport(string zipFilePath, string mailRecipient, string mailSubject, long mailSizeLimitMB)
        {
            try
            {
                ProjectSendMethod? projectSendMethod = DetermineProjectSendMethod(zipFilePath, mailSizeLimitMB);

                // Null means the user cancelled the choice dialog; the ZIP then stays in the temp
                // folder.
                if (null == projectSendMethod)
                {
                    return;
                }

                // Ausgewählte Projektsendemethode anwenden
                switch (projectSendMethod)
                {
                    case ProjectSendMethod.Mail:
                        OutlookClient outlookClient = new OutlookClient();
                        outlookClient.CreateNewMailItem(mailRecipient, mailSubject, "", (new[] { zipFilePath }).AsEnumerable());
                        break;
                    case ProjectSendMethod.FiletransferManager:
                        FileTransferManagerClient fileTransferManagerClient = new FileTransferManagerClient();
                        // The two-argument overload fills the caller name from program information
                        // and passes the mail subject as source.
                        fileTransferManagerClient.UploadFile(zipFilePath, mailSubject);
                        break;
                    case ProjectSendMethod.PutOnDesktop:
                        string targetFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), Path.GetFileName(zipFilePath));
                        // Moving rather than copying removes the archive from the temp folder; a
                        // file of the same name already on the desktop makes File.Move throw.
                        File.Move(zipFilePath, targetFilePath);
                        break;
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler(ex);
            }
        }

        private ProjectSendMethod? DetermineProjectSendMethod(string zipFilePath, long mailSizeLimitMB)
        {
            FileInfo zipFileInfo = new FileInfo(zipFilePath);
            // Size in MB rounded to one decimal: 15,800,000 bytes is 15.07 MB, rounded to 15.1,
            // which exceeds a 15 MB limit and suggests file transfer; 15,700,000 bytes gives
            // 14.97, rounded to 15.0, which is not above the limit and suggests mail.
            double zipFileSizeMB = Math.Round(zipFileInfo.Length / 1024.0 / 1024.0, 1);

            // Auf Basis der ZIP-Dateigröße und der Größengrenze die Projektsendemethode festlegen.
            ProjectSendMethod preferredSendMethod = zipFileSizeMB > mailSizeLimitMB
                                                        ? ProjectSendMethod.FiletransferManager
                                                        : ProjectSendMethod.Mail;

            using ChooseSendProjectMethodDialog chooseSendProjectMethodDialog
                                = new ChooseSendProjectMethodDialog(zipFileSizeMB, preferredSendMethod);

            // The dialog shows the size and preselects the suggested method, but the method
            // returned is whatever the user confirmed.
            if (DialogResult.OK != chooseSendProjectMethodDialog.ShowDialog())
            {
                return null;
            }

            return chooseSendProjectMethodDialog.GetSelectedProjectSendMethod();
        }

        /// <returns>Gibt den vollständigen Pfad zur Datei zurück oder null, falls ein Fehler aufgetreten ist.</returns>
        private string CreateVersionInfoFile()
        {
            // Without a program name no file is written and null is returned; callers still add
            // that null to their file lists.
            if (String.IsNullOrWhiteSpace(ProgramInformation.ProgramName))
            {
                return null;
            }

            try
            {
                // The file name in the temp folder is fixed, so each call overwrites the previous
                // file through FileMode.Create.
                string versionInfoTextFile = Path.Combine(Path.GetTempPath(), "CyvizaVersionInfo.txt");

                using (FileStream fileStream = new FileStream(versionInfoTextFile, FileMode.Create))
                using (StreamWriter streamWriter = new StreamWriter(fileStream))
                {
                    string[] componentNames = new string[]
                    {
                        ProgramInformation.ProgramName,
                        "Basiskomponenten"
                        // Zuerst das aufrufende Programm, anschließend die Basiskomponenten
                    };

                    // A component whose version comes back blank gets no line.
                    foreach (var componentName in componentNames)
                    {
                        CyvizaProgramInfo cyvizaProgramInfo = new CyvizaProgramInfo(componentName);
                        string programVersion = cyvizaProgramInfo.GetVersionExtended();

                        if (!string.IsNullOrWhiteSpace(programVersion))
                        {
                            streamWriter.WriteLine(string.Format("{0}: {1}", componentName, programVersion));
                        }
                    }

                    // The customer number is written only outside debug mode and only when a
                    // license checker is available; since DebugMode starts as true, it is left out
                    // unless something turns the flag off.
                    if (!LibrarySettings.DebugMode)
                    {
                        Hardlock.LicenceChecker licenceChecker = Hardlock.HardlockDemon.GetInstance().LicenseChecker;

                        if (null != licenceChecker)
                        {
                            Hardlock.DllDaten dllDaten = licenceChecker.getDllDaten();
                            streamWriter.WriteLine(string.Format("Kundennummer: {0}", dllDaten.KundenNr));
                        }
                    }
                }

                return versionInfoTextFile;
            }
            catch
            {
                // Any error while writing returns null rather than the path.
                return null;
            }
        }

        /// <summary>
        /// Runs the zipping inside a progress dialog; an exception there goes to ExceptionHandler
        /// and makes this return false.
        /// </summary>
        private bool ZipFiles(IEnumerable<string> files, string targetZipPath)
        {
            using ProgressDialog zipProgressDialog = new ProgressDialog(SupportResource.ZIP_PROGRESS_TITLE, () =>
            {
                ZipUtils zipUtils = new ZipUtils();
                zipUtils.ZipFiles(files, targetZipPath);
            });
            zipProgressDialog.SetExceptionHandler(ExceptionHandler);

            zipProgressDialog.ShowDialog();

            if (zipProgressDialog.ExceptionOccured)
                return false;

            return true;
        }

        private string GetTargetZipPath(string projectDbPath)
        {
            // For example a project at C:\data\site.db becomes site.zip in the temp folder, and a
            // name without an extension simply gets .zip.
            return Path.Combine(Path.GetTempPath(), Path.ChangeExtension(Path.GetFileName(projectDbPath), ".zip"));
        }

        private void ExceptionHandler(Exception ex)
        {
            // Shows the resource message with the exception text inserted, titled with the program
            // info string.
            MessageBox.Show(String.Format(SupportResource.SEND_MAIL_TO_SUPPORT_ERROR, ex.Message),
                            ProgramInformation.ProgramInfo, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
