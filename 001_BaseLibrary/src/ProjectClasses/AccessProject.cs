/*
 * Specializes the project for Access databases: connections are created as Access connections,
 * join-query placeholders are removed, and setting the reference or address database relinks
 * tables in the project database. Relinking goes through a static helper that uses a database file
 * under the program's system folder as its first argument when that file exists, and otherwise
 * uses the project database itself.
 */
using System;
using System.IO;

namespace BaseLibrary.ProjectClasses
{
    public class AccessProject : Project
    {
        #region public constructors
        internal AccessProject(Database.AccessDatabaseConnection projectDbConnection, ProjectSettings settings) : base(projectDbConnection, settings) { }
        internal AccessProject(Database.AccessDatabaseConnection projectDbConnection, Database.AccessDatabaseConnection refDbConnection, ProjectSettings settings) : base(projectDbConnection, refDbConnection, settings) { }
        internal AccessProject(Database.AccessDatabaseConnection projectDbConnection, Database.AccessDatabaseConnection refDbConnection, Database.AccessDatabaseConnection adrDbConnection, ProjectSettings settings) : base(projectDbConnection, refDbConnection, adrDbConnection, settings) { }
        #endregion
        #region public functions
        public override Database.DatabaseConnection CreateDbConnection(string database)
        {
            return new Database.AccessDatabaseConnection(database);
        }
        /// <summary>
        /// After the base stores the path, tables are relinked only when a reference database is
        /// now open, and both stored paths are passed so the address link is refreshed too.
        /// </summary>
        public override void SetReferenceDb(string refDbPath)
        {
            base.SetReferenceDb(refDbPath);
            if (ReferenceDb != null) UpdateLinkedTables((Database.AccessDatabaseConnection)ProjectDb, ProjectSettings.ReferenceDbPath, ProjectSettings.AddressDbPath);
        }
        public override void SetAddressDb(string adrDbPath)
        {
            base.SetAddressDb(adrDbPath);
            if (AddressDb != null) UpdateLinkedTables((Database.AccessDatabaseConnection)projectDb, ProjectSettings.ReferenceDbPath, ProjectSettings.AddressDbPath);
        }
        public override string ProcessRefDbJoinQuery(string query)
        {
            // An empty replacement leaves the reference table names without a prefix in the join
            // query.
            return query.Replace("$REFDB$", "");
        }
        public override string ProcessAdrDbJoinQuery(string query)
        {
            return query.Replace("$ADRDB$", "");
        }
        #endregion
        #region internal functions
        /// <summary>
        /// Paths that are blank or point to missing files become null before the link helper is
        /// called.
        /// </summary>
        internal static void UpdateLinkedTables(Database.AccessDatabaseConnection projectDb, string refDbPath, string adrDbPath)
        {
            if (string.IsNullOrWhiteSpace(refDbPath) || !File.Exists(refDbPath)) refDbPath = null;
            if (string.IsNullOrWhiteSpace(adrDbPath) || !File.Exists(adrDbPath)) adrDbPath = null;
            string db800path = "";
            try
            {
                // If building the path throws, db800path stays empty, File.Exists returns false
                // and the else branch runs.
                db800path = Path.Combine(Path.Combine(Misc.Paths.ProgramBasePath, "system"), "Lisy.mdb");
            } catch(Exception) { }
            if (File.Exists(db800path))
            {
                CyvizaDb800.CyvizaDb800Tools.UpdateLinkedTables(db800path, projectDb.Database, refDbPath, adrDbPath);
            }
            else
            {
                // Without the system file, the project database is passed in both database
                // positions.
                CyvizaDb800.CyvizaDb800Tools.UpdateLinkedTables(projectDb.Database, projectDb.Database, refDbPath, adrDbPath);
            }
        }
        #endregion
    }
}
