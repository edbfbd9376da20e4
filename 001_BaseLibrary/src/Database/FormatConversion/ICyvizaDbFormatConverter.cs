namespace BaseLibrary.Database.FormatConversion
{
    /// <summary>
    /// Converts the Access database at the first path into a SQLite database at the second path.
    /// Converts a database from the source path into a new file at the target path.
    /// </summary>
    public interface ICyvizaDbFormatConverter
    {
        ConversionResult Convert(string accessDbPath, string sqliteDbPath);
    }
}
