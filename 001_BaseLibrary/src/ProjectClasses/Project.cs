using System;
using System.Collections.Generic;
using BaseLibrary.Database;
using System.Data.Common;

namespace BaseLibrary.ProjectClasses
{
    /// <summary>
    /// Provides standard operations seen in all projects.
    /// </summary>
    public abstract class Project : IDisposable
    {
        protected DatabaseConnection projectDb;
        protected DatabaseConnection referenceDb;
        protected DatabaseConnection addressDb;
        protected ProjectSettings projectSettings;

        private bool snapshotSystemInitialized;
        private SnapshotStrategy snapshotStrategy;
        private ProjectEditWatcher editWatcher;

        public DatabaseConnection ProjectDb => projectDb;
        public DatabaseConnection ReferenceDb => referenceDb;
        public DatabaseConnection AddressDb => addressDb;
        /// <summary>
        /// A project without a project connection counts as closed rather than throwing.
        /// </summary>
        public bool IsOpen => (projectDb != null) ? projectDb.IsOpen : false;

        public abstract DatabaseConnection CreateDbConnection(string database);

        public ProjectSettings ProjectSettings => projectSettings;

        protected Project(DatabaseConnection projectDbConnection, ProjectSettings settings) : this(projectDbConnection, null, null, settings) { }

        protected Project(DatabaseConnection projectDbConnection, DatabaseConnection refDbConnection, ProjectSettings settings) :
            this(projectDbConnection, refDbConnection, null, settings) { }

        protected Project(DatabaseConnection projectDbConnection, DatabaseConnection refDbConnection, DatabaseConnection adrDbConnection, ProjectSettings settings)
        {
            projectDb = projectDbConnection;
            referenceDb = refDbConnection;
            addressDb = adrDbConnection;
            projectSettings = settings;

            snapshotSystemInitialized = false;
        }

        /// <summary>
        /// Does nothing when already open, so settings are not read again over unsaved changes in
        /// memory.
        /// </summary>
        public void OpenProject()
        {
            if (this.IsOpen)
            {
                return;
            }

            this.OpenDatabases();
            // Settings are read only after the databases are open because they come from the
            // project database.
            projectSettings.ReadSettings(projectDb);
        }

        /// <summary>
        /// Settings are written before the databases close; reversing the order would write to a
        /// closed connection.
        /// </summary>
        public void CloseProject()
        {
            if (!this.IsOpen)
            {
                return;
            }

            projectSettings.WriteSettings(projectDb);
            this.CloseDatabases();
        }

        /// <summary>
        /// The project database opens first; the reference and address databases are optional and
        /// skipped when null.
        /// </summary>
        protected virtual void OpenDatabases()
        {
            projectDb.Open();

            if (referenceDb != null)
            {
                referenceDb.Open();
            }

            if (addressDb != null)
            {
                addressDb.Open();
            }
        }

        protected virtual void CloseDatabases()
        {
            if (projectDb != null)
            {
                projectDb.Close();
            }

            if (referenceDb != null)
            {
                referenceDb.Close();
            }

            if (addressDb != null)
            {
                addressDb.Close();
            }
        }

        /// <summary>
        /// Does nothing on a closed project or when the path matches the current one, compared
        /// ignoring case. An empty or whitespace path unlinks the current database; on a project
        /// without a reference database it does nothing.
        /// </summary>
        public virtual void SetReferenceDb(string refDbPath)
        {
            if (!this.IsOpen) { return; }
            if (referenceDb != null && referenceDb.Database.Equals(refDbPath, StringComparison.CurrentCultureIgnoreCase)) { return; }

            string errorMessage = "";
            // Paths under Program Files are refused before any connection is made.
            if (Project.IsProgramFilesPath(refDbPath, out errorMessage)) { throw new ArgumentException(errorMessage); }

            // The candidate is opened and checked before the current connection is touched, so a
            // rejected path leaves the old reference database in place.
            Func<DatabaseConnection> CreateAndTestReferenceDbConnection = () =>
            {
                DatabaseConnection newReferenceDb = this.CreateDbConnection(refDbPath);
                newReferenceDb.Open();

                // A file that fails the check is closed and disposed here, because the caller
                // never receives it.
                if (!IsReferenceDatabase(newReferenceDb, out errorMessage))
                {
                    newReferenceDb.Close();
                    newReferenceDb.Dispose();
                    throw new ArgumentException(errorMessage);
                }

                return newReferenceDb;
            };

            if (referenceDb != null)
            {
                if (string.IsNullOrWhiteSpace(refDbPath))
                {
                    referenceDb.Close();
                    referenceDb.Dispose();
                    referenceDb = null;

                    string cmd = "UPDATE tabParaProjekt SET Referenzdatenbank = null";
                    projectDb.ExecuteCommand(cmd);

                    projectSettings.ReferenceDbPath = "";
                    return;
                }

                DatabaseConnection newReferenceDb = CreateAndTestReferenceDbConnection();
                // The old connection is released only after the new one has passed the check.
                referenceDb.Close();
                referenceDb.Dispose();
                referenceDb = newReferenceDb;

                // The stored path is the connection's Database value, not the argument as typed.
                string command = "UPDATE tabParaProjekt SET Referenzdatenbank = @refDb";
                using (DbCommand cmd = projectDb.CreateCommand(command))
                {
                    cmd.Parameters.Add(projectDb.CreateParameter("refDb", referenceDb.Database));
                    cmd.ExecuteNonQuery();
                }

                projectSettings.ReferenceDbPath = referenceDb.Database;
            }
            else if ((referenceDb == null) && !String.IsNullOrWhiteSpace(refDbPath))
            {
                referenceDb = CreateAndTestReferenceDbConnection();

                string command = "UPDATE tabParaProjekt SET Referenzdatenbank = @refDb";
                using (DbCommand cmd = projectDb.CreateCommand(command))
                {
                    cmd.Parameters.Add(projectDb.CreateParameter("refDb", referenceDb.Database));
                    cmd.ExecuteNonQuery();
                }

                projectSettings.ReferenceDbPath = referenceDb.Database;
            }
        }

        /// <summary>
        /// Does nothing on a closed project or when the path matches the current one, compared
        /// ignoring case. An empty or whitespace path unlinks the current database; on a project
        /// without an address database it does nothing.
        /// </summary>
        public virtual void SetAddressDb(string adrDbPath)
        {
            if (!this.IsOpen) { return; }
            if (addressDb != null && addressDb.Database.Equals(adrDbPath, StringComparison.CurrentCultureIgnoreCase)) { return; }

            string errorMessage = "";
            if (Project.IsProgramFilesPath(adrDbPath, out errorMessage)) { throw new ArgumentException(errorMessage); }

            // The candidate is opened and checked before the current connection is touched, so a
            // rejected path leaves the old address database in place.
            Func<DatabaseConnection> CreateAndTestAddressDbConnection = () =>
            {
                DatabaseConnection newAddressDb = this.CreateDbConnection(adrDbPath);
                newAddressDb.Open();

                if (!IsAddressDatabase(newAddressDb, out errorMessage))
                {
                    newAddressDb.Close();
                    newAddressDb.Dispose();
                    throw new ArgumentException(errorMessage);
                }

                return newAddressDb;
            };

            if (addressDb != null)
            {
                if (string.IsNullOrWhiteSpace(adrDbPath))
                {
                    addressDb.Close();
                    addressDb.Dispose();
                    addressDb = null;

                    string cmd = "UPDATE tabParaProjekt SET Adressdatenbank = null";
                    projectDb.ExecuteCommand(cmd);

                    projectSettings.AddressDbPath = "";
                    return;
                }

                DatabaseConnection newAddressDb = CreateAndTestAddressDbConnection();
                // The old connection is released only after the new one has passed the check.
                addressDb.Close();
                addressDb.Dispose();
                addressDb = newAddressDb;

                string command = "UPDATE tabParaProjekt SET Adressdatenbank = @adrDb";
                using (DbCommand cmd = projectDb.CreateCommand(command))
                {
                    cmd.Parameters.Add(projectDb.CreateParameter("adrDb", addressDb.Database));
                    cmd.ExecuteNonQuery();
                }

                projectSettings.AddressDbPath = addressDb.Database;
            }
            else if ((addressDb == null) && !String.IsNullOrWhiteSpace(adrDbPath))
            {
                addressDb = CreateAndTestAddressDbConnection();

                string command = "UPDATE tabParaProjekt SET Adressdatenbank = @adrDb";
                using (DbCommand cmd = projectDb.CreateCommand(command))
                {
                    cmd.Parameters.Add(projectDb.CreateParameter("adrDb", addressDb.Database));
                    cmd.ExecuteNonQuery();
                }

                projectSettings.AddressDbPath = addressDb.Database;
            }
        }

        /// <returns>True if loaded database is new snapshot owner</returns>
        public bool InitSnapshotSystem()
        {
            // May run only once per instance; ShutdownSnapshotSystem resets the flag.
            if (snapshotSystemInitialized)
            {
                throw new InvalidOperationException("Snapshot system was already initialized. Cannot initialize again with new snapshot strategy");
            }

            this.snapshotStrategy = new SingleProjectSnapshotStrategy(this);
            this.editWatcher = new ProjectEditWatcher(this);
            this.snapshotSystemInitialized = true;

            // An initial snapshot is taken at once, so later RejectEdits returns to the state at
            // initialization.
            this.SaveEdits();
            return snapshotStrategy.IsSnapshotOwner();
        }

        public void SaveEdits()
        {
            if (!snapshotSystemInitialized)
            {
                throw new InvalidOperationException(
                    "Snapshot system not initialized. Call InitSnapshotSystem once before calling SaveEdits/RejectEdits/HasEdits");
            }

            // The databases are closed around snapshot work and reopened afterwards only if they
            // were open before.
            bool wasOpen = this.IsOpen;
            if (wasOpen) { this.CloseDatabases(); }

            snapshotStrategy.CreateSnapshot();
            editWatcher.Reset();

            if (wasOpen) { this.OpenDatabases(); }
        }

        public void RejectEdits()
        {
            if (!snapshotSystemInitialized)
            {
                throw new InvalidOperationException(
                    "Snapshot system not initialized. Call InitSnapshotSystem once before calling SaveEdits/RejectEdits/HasEdits");
            }

            bool wasOpen = this.IsOpen;
            if (wasOpen) { this.CloseDatabases(); }

            snapshotStrategy.RevertSnapshot();
            editWatcher.Reset();

            if (wasOpen)
            {
                this.OpenDatabases();
                // Settings are read again because the in-memory values may differ from the
                // reverted database.
                projectSettings.ReadSettings(this.projectDb);
            }
        }

        public bool HasEdits()
        {
            if (!snapshotSystemInitialized)
            {
                throw new InvalidOperationException(
                    "Snapshot system not initialized. Call InitSnapshotSystem once before calling SaveEdits/RejectEdits/HasEdits");
            }

            // The databases are closed even just to check for edits, and reopened only if they
            // were open.
            bool wasOpen = this.IsOpen;
            if (wasOpen) { this.CloseDatabases(); }

            bool result = editWatcher.HasEdits();

            if (wasOpen) { this.OpenDatabases(); }

            return result;
        }

        /// <summary>
        /// Does nothing if never initialized. The edit watcher is left as it is; a new
        /// InitSnapshotSystem replaces it.
        /// </summary>
        public void ShutdownSnapshotSystem()
        {
            if (!snapshotSystemInitialized)
            {
                return;
            }

            this.snapshotStrategy.DeleteSnapshot();
            this.snapshotStrategy.Dispose();
            this.snapshotStrategy = null;
            this.snapshotSystemInitialized = false;
        }

        public virtual string ProcessRefDbJoinQuery(string query)
        {
            return query;
        }

        public virtual string ProcessAdrDbJoinQuery(string query)
        {
            return query;
        }

        /// <summary>
        /// Any error while reading the table list is returned as the message instead of being
        /// thrown.
        /// </summary>
        internal static bool IsProjectDatabase(DatabaseConnection projectDb, out string errorMessage)
        {
            try
            {
                errorMessage = "";
                HashSet<string> tableNames = projectDb.GetTableNames();

                // The file counts as a project database if any one of these tables exists.
                if (tableNames.Contains("tabParaHydraulik") ||
                    tableNames.Contains("tabWVParaHydraulik") ||
                    tableNames.Contains("FLUSS_Profil_Grunddaten") ||
                    tableNames.Contains("Leistungsverzeichnis") ||
                    tableNames.Contains("tabLUNA_Eingabedaten"))
                {
                    return true;
                }

                errorMessage = String.Format(ProjectClassesResource.INVALID_PROJECTDB_MESSAGE, projectDb.Database);
                return false;
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                return false;
            }
        }

        internal static bool IsReferenceDatabase(DatabaseConnection refDb, out string errorMessage)
        {
            try
            {
                errorMessage = "";
                HashSet<string> tableNames = refDb.GetTableNames();

                // Needs tabAllgemein and must lack tabAdressen, so an address database is never
                // taken for a reference database.
                if (tableNames.Contains("tabAllgemein") && !tableNames.Contains("tabAdressen"))
                {
                    return true;
                }

                errorMessage = String.Format(ProjectClassesResource.INVALID_REFDB_MESSAGE, refDb.Database);
                return false;
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                return false;
            }
        }

        internal static bool IsAddressDatabase(DatabaseConnection adrDb, out string errorMessage)
        {
            try
            {
                errorMessage = "";
                HashSet<string> tableNames = adrDb.GetTableNames();

                // The mirror of the reference check: tabAdressen present and tabAllgemein absent.
                if (tableNames.Contains("tabAdressen") && !tableNames.Contains("tabAllgemein"))
                {
                    return true;
                }

                errorMessage = String.Format(ProjectClassesResource.INVALID_ADRDB_MESSAGE, adrDb.Database);
                return false;
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                return false;
            }
        }

        internal static bool IsProgramFilesPath(string dbPath, out string errorMessage)
        {
            // The match is a case-insensitive prefix test; a null or empty path never matches, nor
            // does a folder the system does not have (GetFolderPath gives "" for it).
            Func<Environment.SpecialFolder, bool> IsContainedInProgFilesFolder = folder =>
                (!string.IsNullOrEmpty(dbPath) && Environment.GetFolderPath(folder) != "" &&
                 dbPath.StartsWith(Environment.GetFolderPath(folder), StringComparison.CurrentCultureIgnoreCase));

            errorMessage = "";

            if (IsContainedInProgFilesFolder(Environment.SpecialFolder.ProgramFiles) ||
                IsContainedInProgFilesFolder(Environment.SpecialFolder.ProgramFilesX86))
            {
                errorMessage = String.Format(ProjectClassesResource.INVALID_PROGRAM_FILES_PATH, dbPath);
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Throws InvalidCastException if the settings are of another type.
        /// </summary>
        public ProjectSettingsType CastProjectSettings<ProjectSettingsType>() where ProjectSettingsType : ProjectSettings
        {
            return (ProjectSettingsType)ProjectSettings;
        }

        public void Dispose()
        {
            GC.SuppressFinalize(this);
            CleanUpManagedResources();
        }

        /// <summary>
        /// Order matters: closing writes the settings through the project connection, and only then
        /// are the connections disposed.
        /// </summary>
        protected virtual void CleanUpManagedResources()
        {
            this.CloseProject();
            this.ShutdownSnapshotSystem();

            if (projectDb != null) { projectDb.Dispose(); }
            if (referenceDb != null) { referenceDb.Dispose(); }
            if (addressDb != null) { addressDb.Dispose(); }
        }
    }
}
