namespace BaseLibrary.Database.FormatConversion
{
    public enum ConversionResult
    {
        /// <summary>
        /// AccessToSQLiteConverter.Convert never returns Failed; it throws instead.
        /// </summary>
        Success, Failed, Cancelled
    }
}
