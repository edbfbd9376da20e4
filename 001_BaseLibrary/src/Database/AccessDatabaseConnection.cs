namespace BaseLibrary.Database
{
    /// <summary>
    /// An Access database connection over OLE DB.
    /// </summary>
    public class AccessDatabaseConnection : OleDatabaseConnection
    {
        public AccessDatabaseConnection(string databasePath)
            : base(string.Format(ConnectionStrings.Access, databasePath), databasePath) { }

        /// <summary>
        /// Access keeps an .ldb lock file while the database is open.
        /// </summary>
        internal static bool DatabaseInUse(string dbPath)
        {
            return LockFileInUse(dbPath, ".ldb");
        }
    }
}
