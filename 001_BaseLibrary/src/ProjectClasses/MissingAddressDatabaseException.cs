namespace BaseLibrary.ProjectClasses
{
    public class MissingAddressDatabaseException : MissingDependencyDatabaseException
    {
        public string MissingAddressDatabasePath { get; private set; }

        /// <summary>
        /// The message is the raw resource text; its "{0}" placeholder is not filled in here, the
        /// path is kept separately.
        /// </summary>
        public MissingAddressDatabaseException(string adrDbPath) : base(ExceptionResource.MISSING_ADRDB_EXCEPTION_MESSAGE)
        {
            // Null is stored as an empty string, so readers of the path never see null.
            if (string.IsNullOrEmpty(adrDbPath))
            {
                adrDbPath = string.Empty;
            }

            this.MissingAddressDatabasePath = adrDbPath;
        }
    }
}
