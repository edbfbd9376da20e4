/*
 * Exception whose message is a resource text filled with the project database string; the causing
 * exception is kept as the inner exception.
 */
using System;

namespace BaseLibrary.ProjectClasses
{
    public class SnapshotRevertException : Exception
    {
        public SnapshotRevertException(string projectDb, Exception innerException) : 
            base(string.Format(ExceptionResource.REVERT_SNAPSHOT_EXCEPTION_MESSAGE, projectDb), innerException) { }
    }
}
