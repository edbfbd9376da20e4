namespace BaseLibrary.Database
{
    /// <summary>
    /// Creates an unopened connection of the database file's format.
    /// </summary>
    public static class DatabaseConnectionFactory
    {
        public static DatabaseConnection Create(string databasePath)
        {
            if (DatabaseFormatTools.DetermineDatabaseFormat(databasePath) == DatabaseFormat.SQLITEV3)
            {
                return new SQLiteDatabaseConnection(databasePath);
            }
            return new AccessDatabaseConnection(databasePath);
        }
    }
}
