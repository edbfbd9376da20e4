namespace BaseLibrary.ProjectClasses
{
    public class MissingAddressDatabaseException : MissingDependencyDatabaseException
    {
        public string MissingAddressDatabasePath { get; private set; }

        /// <summary>
        /// The path fills the "{0}" placeholder of the resource message and is kept separately.
        /// </summary>
        public MissingAddressDatabaseException(string adrDbPath) : base(string.Format(ExceptionResource.MISSING_ADRDB_EXCEPTION_MESSAGE, adrDbPath))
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
