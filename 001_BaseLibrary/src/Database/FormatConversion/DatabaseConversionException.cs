/*
 * Exception whose message is built from a resource format string with the source and target paths.
 */
using System;

namespace BaseLibrary.Database.FormatConversion
{
    class DatabaseConversionException : Exception
    {
        public DatabaseConversionException(string sourceFile, string targetFile) :
            base(string.Format(ExceptionResource.CONVERSION_FAILED_MESSAGE, sourceFile, targetFile))
        {

        }
    }
}
