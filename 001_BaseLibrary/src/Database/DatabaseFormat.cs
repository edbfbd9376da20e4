namespace BaseLibrary.Database
{
    /// <summary>
    /// Supported project database formats; conversion runs between them.
    /// </summary>
    public enum DatabaseFormat
    {
        ACCESS,
        SQLITEV3
    }
}
