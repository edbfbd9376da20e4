namespace BaseLibrary.ProjectClasses
{
    public class MissingReferenceDatabaseException : MissingDependencyDatabaseException
    {
        public string MissingReferenceDatabasePath { get; private set; }

        /// <summary>
        /// The message is the raw resource text; its "{0}" placeholder is not filled in here, the
        /// path is kept separately.
        /// </summary>
        public MissingReferenceDatabaseException(string refDbPath) : base(ExceptionResource.MISSING_REFDB_EXCEPTION_MESSAGE)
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
