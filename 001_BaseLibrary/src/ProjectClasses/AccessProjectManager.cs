/*
 * Creates, opens and relinks Access-based projects made of a project database plus optional
 * reference and address databases. NewProject copies templates and stores the linked paths in the
 * project's tabParaProjekt table; OpenProject checks the files, optionally runs the CyvizaDb800
 * schema updates on each database in turn (project, then reference, then address), and builds an
 * AccessProject over fresh connections. Missing linked databases and failed updates are passed to
 * handlers from the ProjectManager base class before an exception is thrown.
 */
using BaseLibrary.Database;
using BaseLibrary.GlobalEnums;
using BaseLibrary.Hardlock;
using BaseLibrary.Misc;
using BaseLibrary.CyvizaDb800;
using System.Data.Common;
using System.IO;

namespace BaseLibrary.ProjectClasses
{
    public class AccessProjectManager : ProjectManager
    {
        public override void NewProject(string projectDbName, string projectDbTemplate, string refDbName, string refDbTemplate, string adrDbName, string adrDbTemplate, LisyProjectType projType)
        {
            // A linked database is set up only when both its target name and its template are
            // given.
            bool setupRefDb = !string.IsNullOrWhiteSpace(refDbName) && !string.IsNullOrWhiteSpace(refDbTemplate);
            bool setupAdrDb = !string.IsNullOrWhiteSpace(adrDbName) && !string.IsNullOrWhiteSpace(adrDbTemplate);

            // The project file is always overwritten from the template, and the copy is made
            // writable in case the template was read-only.
            File.Copy(projectDbTemplate, projectDbName, true);
            File.SetAttributes(projectDbName, FileAttributes.Normal);

            if (setupRefDb)
            {
                // An existing reference database is kept and shared rather than replaced by the
                // template.
                if (!File.Exists(refDbName))
                {
                    File.Copy(refDbTemplate, refDbName);
                }
                File.SetAttributes(refDbName, FileAttributes.Normal);
                // Passing false only stores the path, without rebuilding linked tables, since the
                // other database may not be recorded yet.
                SetReferenceDb(projectDbName, refDbName, false);
            }
            if (setupAdrDb)
            {
                if (!File.Exists(adrDbName))
                {
                    File.Copy(adrDbTemplate, adrDbName);
                }
                File.SetAttributes(adrDbName, FileAttributes.Normal);
                SetAddressDb(projectDbName, adrDbName, false);
            }
            // Schema updates are skipped in debug mode, without a license checker, or when the
            // licensed LCID is 1031; the address database is never updated here.
            if (!LibrarySettings.DebugMode)
            {
                LicenceChecker licenceChecker = HardlockDemon.GetInstance().LicenseChecker;
                if (licenceChecker != null && licenceChecker.getDllDaten().LCID != 1031)
                {
                    CyvizaDb800Tools.UpdateProjectDb(projectDbName, projType);
                    if (setupRefDb)
                    {
                        CyvizaDb800Tools.UpdateRefDb(refDbName);
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when a CyvizaDb800 update reports false, and throws for a missing or
        /// read-only project file, a missing linked database the handler cannot supply, or a
        /// DatabaseUpdateException after notifying CyvizaDb800UpdateOperationFailedHandler.
        /// </summary>
        protected override Project OpenProject<ProjectSettingsType>(string projectName, LisyProjectType projType, DependencyDatabases dependencyDbs, bool runDb800)
        {
            if (!File.Exists(projectName))
            {
                throw new FileNotFoundException(string.Format(TextResource.FILE_NOT_FOUND, projectName));
            }
            // A read-only project file is rejected before any update writes to it.
            if ((File.GetAttributes(projectName) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
            {
                throw new IOException(string.Format(TextResource.FILE_IS_READ_ONLY, projectName));
            }

            ProjectSettingsType settings;
            string refDb, adrDb;

            try
            {
                if (runDb800)
                {
                    if (!CyvizaDb800Tools.UpdateProjectDb(projectName, projType))
                    {
                        return null;
                    }
                }
            }
            catch (DatabaseUpdateException)
            {
                // The settings have not been read yet at this point, so the linked paths for the
                // failure handler are fetched with GetRefAdrDb, and only when dependencies were
                // requested.
                if (CyvizaDb800UpdateOperationFailedHandler != null)
                {
                    string refDbTmp = null, adrDbTmp = null;
                    if (dependencyDbs != DependencyDatabases.None)
                    {
                        GetRefAdrDb(projectName, out refDbTmp, out adrDbTmp);
                    }
                    CyvizaDb800UpdateOperationFailedHandler.Invoke(projectName, refDbTmp, adrDbTmp);
                }

                throw;
            }

            // Settings are read over a short-lived connection that is disposed before the project
            // gets its own connections.
            settings = new ProjectSettingsType();
            using (AccessDatabaseConnection projectDbConn = new AccessDatabaseConnection(projectName))
            {
                projectDbConn.Open();
                settings.ReadSettings(projectDbConn);
            }
            refDb = settings.ReferenceDbPath;
            adrDb = settings.AddressDbPath;

            if (dependencyDbs == DependencyDatabases.ReferenceDatabase || dependencyDbs == DependencyDatabases.ReferenceAndAddressDatabase)
            {
                // A linked path must be rooted and exist; otherwise
                // MissingReferenceDatabaseHandler may replace refDb through its ref parameter and
                // return true to continue, and a replaced path is not checked for read-only.
                if (File.Exists(refDb) && Path.IsPathRooted(refDb))
                {
                    if ((File.GetAttributes(refDb) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                    {
                        throw new IOException(string.Format(TextResource.FILE_IS_READ_ONLY, refDb));
                    }
                }
                else if (MissingReferenceDatabaseHandler == null || !MissingReferenceDatabaseHandler.Invoke(projectName, ref refDb))
                {
                    throw new MissingReferenceDatabaseException(refDb);
                }

                // The reference update runs only after the project update succeeded, so a null
                // return can leave the project database already updated.
                try
                {
                    if (runDb800)
                    {
                        if (!CyvizaDb800Tools.UpdateRefDb(refDb))
                        {
                            return null;
                        }
                    }
                }
                catch (DatabaseUpdateException)
                {
                    if (CyvizaDb800UpdateOperationFailedHandler != null)
                    {
                        CyvizaDb800UpdateOperationFailedHandler.Invoke(projectName, refDb, adrDb);
                    }

                    throw;
                }
            }
            // The address database is checked only for ReferenceAndAddressDatabase, following the
            // same rules as the reference database.
            if (dependencyDbs == DependencyDatabases.ReferenceAndAddressDatabase)
            {
                if (File.Exists(adrDb) && Path.IsPathRooted(adrDb))
                {
                    if ((File.GetAttributes(adrDb) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                    {
                        throw new IOException(string.Format(TextResource.FILE_IS_READ_ONLY, adrDb));
                    }
                }
                else if (MissingAddressDatabaseHandler == null || !MissingAddressDatabaseHandler.Invoke(projectName, ref adrDb))
                {
                    throw new MissingAddressDatabaseException(adrDb);
                }

                try
                {
                    if (runDb800)
                    {
                        if (!CyvizaDb800Tools.UpdateAdrDb(adrDb))
                        {
                            return null;
                        }
                    }
                }
                catch (DatabaseUpdateException)
                {
                    if (CyvizaDb800UpdateOperationFailedHandler != null)
                    {
                        CyvizaDb800UpdateOperationFailedHandler.Invoke(projectName, refDb, adrDb);
                    }

                    throw;
                }
            }

            // The three-connection AccessProject is built only when both linked databases were
            // requested; the remaining cases fall through to the two- and one-connection forms.
            if (dependencyDbs == DependencyDatabases.ReferenceAndAddressDatabase)
            {
                AccessDatabaseConnection projectDbConn = new AccessDatabaseConnection(projectName);
                AccessDatabaseConnection refDbConn = new AccessDatabaseConnection(refDb);
                AccessDatabaseConnection adrDbConn = new AccessDatabaseConnection(adrDb);
                AccessProject project = new AccessProject(projectDbConn, refDbConn, adrDbConn, settings);
                project.OpenProject();
                return project;
            }
            if (dependencyDbs == DependencyDatabases.ReferenceDatabase)
            {
                AccessDatabaseConnection projectDbConn = new AccessDatabaseConnection(projectName);
                AccessDatabaseConnection refDbConn = new AccessDatabaseConnection(refDb);
                AccessProject project = new AccessProject(projectDbConn, refDbConn, settings);
                project.OpenProject();
                return project;
            }

            AccessProject aproject = new AccessProject(new AccessDatabaseConnection(projectName), settings);
            aproject.OpenProject();
            return aproject;
        }

        /// <summary>
        /// The public setters also rebuild the linked tables, reading the other stored path from
        /// tabParaProjekt.
        /// </summary>
        public override void SetReferenceDb(string projectName, string refName)
        {
            SetReferenceDb(projectName, refName, true);
        }

        private void SetReferenceDb(string projectName, string refName, bool updateLinkedTables)
        {
            using (AccessDatabaseConnection projectDbConn = new AccessDatabaseConnection(projectName))
            {
                projectDbConn.Open();
                // The update has no WHERE clause, so it writes the path into every row of
                // tabParaProjekt.
                using (DbCommand updateCmd = projectDbConn.CreateCommand("UPDATE tabParaProjekt SET Referenzdatenbank = @refDb;"))
                {
                    updateCmd.Parameters.Add(projectDbConn.CreateParameter("refDb", refName));
                    updateCmd.ExecuteNonQuery();
                }

                if (updateLinkedTables)
                {
                    // The stored address path is read back so the linked tables are rebuilt with
                    // both paths, not just the new reference path.
                    string adrDbName = SafeCast.ToString(projectDbConn.ExecuteScalar("SELECT Adressdatenbank FROM tabParaProjekt"));
                    AccessProject.UpdateLinkedTables(projectDbConn, refName, adrDbName);
                }
            }
        }

        public override void SetAddressDb(string projectName, string adrName)
        {
            SetAddressDb(projectName, adrName, true);
        }

        private void SetAddressDb(string projectName, string adrName, bool updateLinkedTables)
        {
            using (AccessDatabaseConnection projectDbConn = new AccessDatabaseConnection(projectName))
            {
                projectDbConn.Open();
                using (DbCommand updateCmd = projectDbConn.CreateCommand("UPDATE tabParaProjekt SET Adressdatenbank = @adrDb;"))
                {
                    updateCmd.Parameters.Add(projectDbConn.CreateParameter("adrDb", adrName));
                    updateCmd.ExecuteNonQuery();
                }

                if (updateLinkedTables)
                {
                    // Mirrors SetReferenceDb: the stored reference path pairs with the new address
                    // path.
                    string refDbName = SafeCast.ToString(projectDbConn.ExecuteScalar("SELECT Referenzdatenbank FROM tabParaProjekt"));
                    AccessProject.UpdateLinkedTables(projectDbConn, refDbName, adrName);
                }
            }
        }

        /// <summary>
        /// Delegates entirely to AccessDatabaseConnection.DatabaseInUse for the given file.
        /// </summary>
        public override bool IsProjectOpen(string projectName)
        {
            return AccessDatabaseConnection.DatabaseInUse(projectName);
        }
    }
}
