namespace BaseLibrary.Database.FormatConversion
{
    /// <summary>
    /// Converts a database from the source path into a new file at the target path.
    /// </summary>
    public interface ICyvizaDbFormatConverter
    {
        ConversionResult Convert(string sourceDbPath, string targetDbPath);
    }
}
