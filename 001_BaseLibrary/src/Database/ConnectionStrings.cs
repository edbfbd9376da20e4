namespace BaseLibrary.Database
{
    /// <summary>
    /// Connection string formats; {0} is the database path.
    /// </summary>
    public static class ConnectionStrings
    {
        public const string SQLite = "Data Source={0};Version=3;";

        public const string Access = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source={0};";
    }
}
