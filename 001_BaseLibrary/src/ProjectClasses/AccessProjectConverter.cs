/*
 * Converts an Access project database into SQLite after asking the user, then archives the Access
 * files and deletes them. ConvertToSQLite asks for confirmation, runs AccessToSQLiteConverter, and
 * only after a Succeeded result zips the source file inside a ProgressDialog and deletes it
 * together with any reference and address databases. A Failed result goes to a replaceable failure
 * handler, which by default offers to send the project via ProjectSender. Files with the .fdb
 * extension are handled as single-file projects; any other extension is assumed to have linked
 * reference and address databases.
 */
using BaseLibrary.Database.FormatConversion;
using BaseLibrary.Dialogs;
using BaseLibrary.Hardlock;
using BaseLibrary.Misc;
using BaseLibrary.Support;
using System;
using System.IO;
using System.Windows.Forms;

namespace BaseLibrary.ProjectClasses
{
    public class AccessProjectConverter
    {
        /// <summary>
        /// Callback run with the Access project path when the converter reports Failed; the
        /// constructor sets DefaultConversionFailedHandler as its value.
        /// </summary>
        private delegate void SQLiteConversionFailedHandler(string accessProjectDbPath);
        private SQLiteConversionFailedHandler SQLiteConversionOperationFailedHandler { get; set; }

        public AccessProjectConverter()
        {
            SQLiteConversionOperationFailedHandler = new SQLiteConversionFailedHandler(DefaultConversionFailedHandler);
        }

        public bool ConvertToSQLite(string accessDbPath, string sqliteDbPath)
        {
            // Empty or whitespace paths, or a missing source file, end the call with false before
            // the user is asked anything.
            if (string.IsNullOrWhiteSpace(accessDbPath) || string.IsNullOrWhiteSpace(sqliteDbPath) || !File.Exists(accessDbPath))
            {
                return false;
            }

            // The extension chooses the confirmation text now and, later, whether only the project
            // file or also its reference and address databases get deleted.
            bool isFlussProject = IsFlussProject(accessDbPath);
            DialogResult result = MessageBox.Show(string.Format(isFlussProject ? ProjectClassesResource.PROJECT_CONVERSION_QUESTION_FDB : ProjectClassesResource.PROJECT_CONVERSION_QUESTION_RDB, Environment.NewLine), ProgramInformation.ProgramInfo, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (result != DialogResult.Yes)
            {
                return false;
            }

            if (File.Exists(sqliteDbPath))
            {
                result = MessageBox.Show(string.Format(ProjectClassesResource.PROJECT_CONVERSION_OVERWRITE_QUESTION, sqliteDbPath), ProgramInformation.ProgramInfo, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (result != DialogResult.Yes)
                {
                    return false;
                }
            }

            try
            {
                AccessToSQLiteConverter converter = new AccessToSQLiteConverter();
                ConversionResult conversionResult = converter.Convert(accessDbPath, sqliteDbPath);
                // Any result other than Succeeded returns false, but only Failed calls the
                // handler, so other results end quietly without offering to send the project.
                if (conversionResult != ConversionResult.Succeeded)
                {
                    if (conversionResult == ConversionResult.Failed &&
                        SQLiteConversionOperationFailedHandler != null)
                    {
                        SQLiteConversionOperationFailedHandler.Invoke(accessDbPath);
                    }

                    return false;
                }

                // Substring(1) drops the leading dot, so "Projekt.rdb" gives "rdb" in the archive
                // name; an extension-less path would throw here and be reported by the catch
                // below.
                string accessDbDir = Path.GetDirectoryName(accessDbPath);
                string accessDbFilename = Path.GetFileNameWithoutExtension(accessDbPath);
                string extension = Path.GetExtension(accessDbPath).Substring(1);
                string date = DateTime.Now.ToShortDateString().Replace(".", "_").Replace("/", "_");

                // Gives "<name>_<ext>_Vor_Konvertierung_<date>.zip" in the project folder, with
                // the dots or slashes of the short date replaced by underscores.
                string zipFilePath = Path.Combine(accessDbDir, string.Format("{0}_{1}_Vor_Konvertierung_{2}.zip", accessDbFilename, extension, date));
                using ProgressDialog dialog = new ProgressDialog(ProjectClassesResource.PROJECT_CONVERSION_ZIP_PROGRESS,
                () =>
                {
                    // Only the project database file is zipped; for non-.fdb projects the
                    // reference and address databases are deleted without being archived.
                    ProjectZipper zipper = new ProjectZipper();
                    zipper.Zip(accessDbPath, zipFilePath);
                    if (isFlussProject)
                    {
                        File.Delete(accessDbPath);
                    }
                    else
                    {
                        string refDb, adrDb;
                        // The linked database paths must be read before the project file is
                        // deleted, because GetRefAdrDb takes the project path.
                        ProjectManager projectManager = ProjectManagerFactory.Create(accessDbPath);
                        projectManager.GetRefAdrDb(accessDbPath, out refDb, out adrDb);
                        File.Delete(accessDbPath);
                        if (File.Exists(refDb))
                        {
                            File.Delete(refDb);
                        }
                        if (File.Exists(adrDb))
                        {
                            File.Delete(adrDb);
                        }
                    }
                }
                );
                dialog.ShowDialog();

                // The SQLite file already exists once the dialog runs, so a failure while zipping
                // or deleting is shown as a warning but still returns true.
                if (dialog.ExceptionOccured)
                {
                    MessageBox.Show(ProjectClassesResource.PROJECT_CONVERSION_ZIP_ERROR, ProgramInformation.ProgramInfo, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return true;
                }

                MessageBox.Show(ProjectClassesResource.PROJECT_CONVERSION_SUCCESS, ProgramInformation.ProgramInfo, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(string.Format(ProjectClassesResource.PROJECT_CONVERSION_ERROR, ex.Message), ProgramInformation.ProgramInfo, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        /// <summary>
        /// Default failure handler: returns silently in debug mode, without a license checker, or
        /// when the customer number is 9999; otherwise it asks the user and, on Yes, passes the
        /// project and its linked database paths to ProjectSender.
        /// </summary>
        private void DefaultConversionFailedHandler(string accessDbPath)
        {
            if (LibrarySettings.DebugMode)
            {
                return;
            }
            HardlockDemon demon = HardlockDemon.GetInstance();
            if (demon.LicenseChecker == null || demon.LicenseChecker.getDllDaten().KundenNr == 9999)
            {
                return;
            }
            DialogResult result = MessageBox.Show(ProjectClassesResource.SQLITE_CONVERSION_FAILED_HANDLER_MESSAGE, ProgramInformation.ProgramInfo, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (result != DialogResult.Yes)
            {
                return;
            }

            string refDbPath = null;
            string adrDbPath = null;
            // For .fdb projects both linked paths stay null when passed to the sender.
            if (!IsFlussProject(accessDbPath))
            {
                ProjectManagerFactory.Create(accessDbPath).GetRefAdrDb(accessDbPath, out refDbPath, out adrDbPath);
            }

            ProjectSender sender = new ProjectSender();
            sender.SendProjectAfterSQLiteConversionFail(accessDbPath, refDbPath, adrDbPath);
        }

        /// <summary>
        /// Compares the extension against ".fdb" ignoring case, so "X.FDB" also counts.
        /// </summary>
        private bool IsFlussProject(string accessDbPath)
        {
            return Path.GetExtension(accessDbPath).Equals(".fdb", StringComparison.CurrentCultureIgnoreCase);
        }
    }
}
