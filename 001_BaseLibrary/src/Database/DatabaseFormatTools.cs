/*
 * Decides whether a database is SQLite version 3 or Access in one of three ways: from the file's
 * leading bytes, from the runtime type of an open connection, or from the ending of the file name.
 * The file and name checks fall back to Access whenever SQLite is not recognized, while an unknown
 * connection type throws.
 */
using System;
using System.IO;
using System.Text;

namespace BaseLibrary.Database
{
    public static class DatabaseFormatTools
    {
        public static DatabaseFormat DetermineDatabaseFormat(string databasePath)
        {
            using (var stream = new FileStream(databasePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                byte[] bytes = new byte[15];
                // A file shorter than 15 bytes fills only part of the buffer, so the header text
                // cannot match and such a file is reported as Access.
                stream.Read(bytes, 0, 15);

                // Decodes with the system default encoding and ignores case, so only the standard
                // SQLite header prefix selects SQLITEV3.
                if (Encoding.Default.GetString(bytes).StartsWith("SQLite format 3", StringComparison.InvariantCultureIgnoreCase))
                {
                    return DatabaseFormat.SQLITEV3;
                }

                return DatabaseFormat.ACCESS;
            }
        }

        public static DatabaseFormat DetermineDatabaseFormat(DatabaseConnection db)
        {
            if (db is AccessDatabaseConnection)
            {
                return DatabaseFormat.ACCESS;
            }
            else if (db is SQLiteDatabaseConnection)
            {
                return DatabaseFormat.SQLITEV3;
            }
            else
            {
                throw new ArgumentOutOfRangeException(string.Format("Unknown database format. Type is: {0}", db.GetType().FullName));
            }
        }

        internal static DatabaseFormat GuessDatabaseFormatFromFileName(string fileName)
        {
            fileName = fileName.Trim().ToUpper();
            // Trim and ToUpper make the check case-insensitive, so " net.rdbs " becomes "NET.RDBS"
            // and maps to SQLITEV3. The suffix is matched without a dot.
            if (fileName.EndsWith("RDBS") || fileName.EndsWith("FDBS") || fileName.EndsWith("MDBS"))
            {
                return DatabaseFormat.SQLITEV3;
            }
            else
            {
                return DatabaseFormat.ACCESS;
            }
        }
    }
}
