/*
 * Opens database files in an external viewer chosen by the file's detected format: Access for the
 * MDB format, and a configured SQLite viewer executable for SQLite files. Each viewer process it
 * starts is added to a list, and the Exited handler removes it again, so AreDatabaseViewersActive
 * reports whether any started viewer is still tracked. CloseActiveDatabaseViewers asks the
 * remaining viewers to close, kills those that refuse, and empties the list.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;
using BaseLibrary.DataStructures;
using BaseLibrary.Database;
using BaseLibrary.Misc;

namespace BaseLibrary.OfficeTools
{
    public class DatabaseViewer
    {
        private readonly List<Process> activeViewerProcesses;

        protected DatabaseViewer()
        {
            this.activeViewerProcesses = new List<Process>();
        }

        public static DatabaseViewer Create()
        {
            return new DatabaseViewer();
        }

        public bool IsDatabaseViewerPresent(DatabaseFormat dbFormat)
        {
            // Access counts as present when a non-blank install path is found for it, and the
            // SQLite viewer when its configured executable file exists; any other format yields
            // false.
            if (dbFormat == DatabaseFormat.MDBV97)
            {
                return !string.IsNullOrWhiteSpace(Office.GetOfficeProgramPath(OfficePrograms.Access));
            }
            else if (dbFormat == DatabaseFormat.SQLITEV3)
            {
                var settings = GlobalInstance<RegistrySettings>.GetInstance();
                settings.RefreshGlobalSettings();
                return File.Exists(settings.SQLiteDbViewerPath);
            }

            return false;
        }

        public Process OpenDatabase(string dbPath)
        {
            // Formats other than the two handled below fall through to a null return and show no
            // message.
            DatabaseFormat dbFormat = DatabaseFormatTools.DetermineDatabaseFormat(dbPath);

            if (dbFormat == DatabaseFormat.MDBV97)
            {
                Process dbViewerProcess = Access.OpenDatabaseByProgPath(dbPath);

                // A null process means Access could not be started; the user sees an error box and
                // the caller gets null, so callers must check the result.
                if (dbViewerProcess == null)
                {
                    MessageBox.Show(OfficeResource.MS_ACCESS_NOT_INSTALLED,
                                    ProgramInformation.ProgramInfo,
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);
                    return null;
                }

                this.activeViewerProcesses.Add(dbViewerProcess);
                dbViewerProcess.Exited += DatabaseViewerProcess_Exited;

                return dbViewerProcess;
            }
            else if (dbFormat == DatabaseFormat.SQLITEV3)
            {
                RegistrySettings settings = GlobalInstance<RegistrySettings>.GetInstance();
                settings.RefreshGlobalSettings();

                if (!File.Exists(settings.SQLiteDbViewerPath))
                {
                    MessageBox.Show(OfficeResource.SQLITE_VIEWER_NOT_INSTALLED,
                                    ProgramInformation.ProgramInfo,
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);
                    return null;
                }

                // The path is wrapped in quotes so that a path containing spaces reaches the
                // viewer as one argument.
                Process sqliteProcess = Process.Start(new ProcessStartInfo(settings.SQLiteDbViewerPath, $"\"{dbPath}\""));
                this.activeViewerProcesses.Add(sqliteProcess);
                // Without this the Exited event is not raised and the process would stay in the
                // list. The handler comes first, since a viewer that has already ended raises the
                // event at once.
                sqliteProcess.Exited += DatabaseViewerProcess_Exited;
                sqliteProcess.EnableRaisingEvents = true;

                return sqliteProcess;
            }

            return null;
        }

        private void DatabaseViewerProcess_Exited(object sender, EventArgs e)
        {
            Process process = (Process)sender;
            this.activeViewerProcesses.Remove(process);
        }

        public bool AreDatabaseViewersActive()
        {
            return this.activeViewerProcesses.Count > 0;
        }

        /// <summary>
        /// Each handler is removed before closing so that an exit during this loop cannot remove
        /// items from the list being enumerated, which would make foreach throw. A viewer that
        /// accepts the close request only has its handle released; one that refuses is killed and
        /// waited for. Entries that had already exited are skipped here and dropped by the final
        /// Clear.
        /// </summary>
        public void CloseActiveDatabaseViewers()
        {
            foreach (Process process in this.activeViewerProcesses)
            {
                if (!process.HasExited)
                {
                    process.Exited -= DatabaseViewerProcess_Exited;

                    if (process.CloseMainWindow())
                    {
                        process.Close();
                    }
                    else
                    {
                        process.Kill();
                        process.WaitForExit();
                    }
                }
            }

            this.activeViewerProcesses.Clear();
        }
    }
}
