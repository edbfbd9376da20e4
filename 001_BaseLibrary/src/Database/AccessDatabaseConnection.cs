using System;
using System.IO;

namespace BaseLibrary.Database
{
    /// <summary>
    /// An Access database connection over OLE DB.
    /// </summary>
    public class AccessDatabaseConnection : OleDatabaseConnection
    {
        public AccessDatabaseConnection(string databasePath)
            : base(string.Format(ConnectionStrings.Access, databasePath), databasePath) { }

        /// <summary>
        /// Access keeps an .ldb lock file while the database is open. A missing or deletable lock
        /// file means not in use; any exception means in use.
        /// </summary>
        internal static bool DatabaseInUse(string dbPath)
        {
            try
            {
                string sLockfile = Path.ChangeExtension(dbPath, ".ldb");
                if (!File.Exists(sLockfile))
                {
                    return false;
                }

                File.Delete(sLockfile);
            }
            catch (Exception)
            {
                return true;
            }

            return false;
        }
    }
}
