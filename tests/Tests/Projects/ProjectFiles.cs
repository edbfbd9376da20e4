/*
 * Builds small SQLite files through the library's SQLiteDatabaseConnection for the project tests.
 * A project file gets tabParaProjekt with one row of link paths, name Kanal and DBanzeigen 0, plus
 * tabParaHydraulik, tabWVParaProjekt with one row, and an empty Haltungen. A reference or address
 * database gets one table with one row each.
 */
using System.Data.Common;
using System.IO;
using BaseLibrary.Database;

namespace Tests.Projects
{
    /// <summary>
    /// Small SQLite project, reference and address databases with the tables the project classes
    /// read, made through the library's own connection.
    /// </summary>
    internal static class ProjectFiles
    {
        /// <summary>
        /// The empty defaults store no linked databases, and name lets templates use another file
        /// name.
        /// </summary>
        public static string NewProjectDb(string dir, string refDb = "", string adrDb = "", string name = "Projekt.rdbs")
        {
            string path = Create(Path.Combine(dir, name),
                "CREATE TABLE tabParaProjekt (Referenzdatenbank TEXT, Adressdatenbank TEXT, Projektbezeichnung TEXT, DBanzeigen BOOLEAN DEFAULT 1)",
                "CREATE TABLE tabParaHydraulik (Verfahren INTEGER)",
                "CREATE TABLE tabWVParaProjekt (Projektbez TEXT)",
                "INSERT INTO tabWVParaProjekt (Projektbez) VALUES ('Netz')",
                "CREATE TABLE Haltungen (Name TEXT)");
            using (var db = new SQLiteDatabaseConnection(path))
            {
                db.Open();
                // The link paths are bound as @p0 and @p1, so spaces or quotes in them are stored
                // unchanged.
                Insert(db, "INSERT INTO tabParaProjekt VALUES (@p0, @p1, 'Kanal', 0)", refDb, adrDb);
            }
            return path;
        }

        public static string NewReferenceDb(string dir, string name = "ProjektRef.mdbs")
        {
            return Create(Path.Combine(dir, name), "CREATE TABLE tabAllgemein (Schluessel TEXT)",
                "INSERT INTO tabAllgemein VALUES ('R1')");
        }

        public static string NewAddressDb(string dir, string name = "ProjektAdr.mdbs")
        {
            return Create(Path.Combine(dir, name), "CREATE TABLE tabAdressen (Strasse TEXT)",
                "INSERT INTO tabAdressen VALUES ('Hauptstrasse')");
        }

        /// <summary>
        /// Runs the commands in the given order on one connection and returns the path, so callers
        /// can use it inline.
        /// </summary>
        public static string Create(string path, params string[] commands)
        {
            using (var db = new SQLiteDatabaseConnection(path, false))
            {
                db.Open();
                foreach (string command in commands)
                {
                    db.ExecuteCommand(command);
                }
            }
            return path;
        }

        /// <summary>Runs one statement whose values are the parameters @p0, @p1, ... in order.</summary>
        public static void Insert(DatabaseConnection db, string sql, params object[] values)
        {
            using (DbCommand cmd = db.CreateCommand(sql))
            {
                // Parameter i is named @pi, so the count and order of values must match the
                // placeholders in sql.
                for (int i = 0; i < values.Length; i++)
                {
                    cmd.Parameters.Add(db.CreateParameter("@p" + i, values[i]));
                }
                cmd.ExecuteNonQuery();
            }
        }
    }
}
