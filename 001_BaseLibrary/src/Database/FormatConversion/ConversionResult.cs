namespace BaseLibrary.Database.FormatConversion
{
    public enum ConversionResult
    {
        /// <summary>
        /// Unknown should only be used if the outcome of the process in
        /// unknown, e.g. for initializing a new <see cref=" ConversionResult "/> or
        /// as an error return value.
        /// </summary>
        Unknown = -1,

        /// <summary>
        /// Only Succeeded is zero; any nonzero value, including Unknown, is not a success.
        /// </summary>
        Succeeded = 0,
        Success = Succeeded,

        Canceled = 1,
        Cancelled = Canceled,

        /// <summary>
        /// AccessToSQLiteConverter.Convert never returns Failed; it throws instead.
        /// </summary>
        Failed = 2
    }
}
