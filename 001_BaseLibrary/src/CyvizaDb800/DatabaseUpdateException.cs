using System;

namespace BaseLibrary.CyvizaDb800
{
    /// <summary>
    /// Represents an exception that is thrown when a database update operation fails.
    /// </summary>
    [Serializable]
    public class DatabaseUpdateException : Exception
    {
        /// <summary>
        /// Gets the error code returned by the database update process.
        /// </summary>
        public int ErrorCode { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="DatabaseUpdateException"/> class.
        /// </summary>
        /// <param name="databasePath">The path to the database that failed to update.</param>
        /// <param name="errorCode">The error code returned by the database update process.</param>
        public DatabaseUpdateException(string databasePath, int errorCode)
            : base(string.Format(ExceptionResource.DATABASE_UPDATE_ERROR_MESSAGE, databasePath, errorCode))
        {
            // Keeps the tool's raw return code, so callers can tell failures apart, for example
            // 27015 when the reference and address paths are identical.
            ErrorCode = errorCode;
        }
    }
}
