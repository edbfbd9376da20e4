/*
 * Abstract base that passes a finished message through to Exception.
 */
using System;

namespace BaseLibrary.ProjectClasses
{
    public abstract class MissingDependencyDatabaseException : Exception
    {
        public MissingDependencyDatabaseException(string msg) : base(msg) { }
    }
}
