namespace BaseLibrary.ProjectClasses
{
    public class MissingReferenceDatabaseException : MissingDependencyDatabaseException
    {
        public string MissingReferenceDatabasePath { get; private set; }

        /// <summary>
        /// The path fills the "{0}" placeholder of the resource message and is kept separately.
        /// </summary>
        public MissingReferenceDatabaseException(string refDbPath) : base(string.Format(ExceptionResource.MISSING_REFDB_EXCEPTION_MESSAGE, refDbPath))
        {
            // Null is stored as an empty string, so readers of the path never see null.
            if (string.IsNullOrEmpty(refDbPath))
            {
                refDbPath = string.Empty;
            }

            this.MissingReferenceDatabasePath = refDbPath;
        }
    }
}
