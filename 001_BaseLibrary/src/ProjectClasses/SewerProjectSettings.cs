/*
 * Stores sewer project settings in the single tabParaProjekt table, reading the reference and
 * address paths, the project name and the display flag from its first row and writing all four
 * back.
 */
using System.Data.Common;
using BaseLibrary.Database;
using BaseLibrary.Extensions;

namespace BaseLibrary.ProjectClasses
{
    public class SewerProjectSettings : ProjectSettings
    {
        public override void ReadSettings(DatabaseConnection db)
        {
            using (DbCommand command = db.CreateCommand("SELECT Referenzdatenbank, Adressdatenbank, " +
                                                        "Projektbezeichnung, DBanzeigen FROM tabParaProjekt;"))
            using (DbDataReader reader = command.ExecuteReader())
            {
                // A table with no row is an error here and throws DatabaseException.
                if (!reader.Read())
                {
                    throw new DatabaseException("ReadSettings: Failed to query table tabParaProjekt");
                }
                // Paths are trimmed, so the single space written for an empty address path reads
                // back as an empty string.
                ReferenceDbPath = reader.SafeToString("Referenzdatenbank").Trim();
                AddressDbPath = reader.SafeToString("Adressdatenbank").Trim();
                ProjectName = this.ParseProjectName(reader.SafeToString("Projektbezeichnung"));
                PrintProjectFileName = reader.SafeToBool("DBAnzeigen");
            }
        }

        public override void WriteSettings(DatabaseConnection db)
        {
            // The UPDATE has no WHERE clause, so every row of tabParaProjekt receives the values.
            string command = "UPDATE tabParaProjekt SET Referenzdatenbank=@refDb, Adressdatenbank=@adrDb, " +
                             "Projektbezeichnung=@projekt, DBAnzeigen=@dbAnzeigen;";

            using (DbCommand cmd = db.CreateCommand(command))
            {
                cmd.Parameters.Add(db.CreateParameter("refDb", this.ReferenceDbPath));
                // An empty or null address path is stored as a single space.
                cmd.Parameters.Add(db.CreateParameter("adrDb", string.IsNullOrEmpty(this.AddressDbPath) ? " " : this.AddressDbPath));

                // The two name parts are joined with "\n"; if only the first part is set, it is
                // stored alone, and if both are empty, "\n" is stored, which ParseProjectName
                // turns back into two empty parts.
                if (!string.IsNullOrEmpty(this.ProjectName.Item2))
                {
                    cmd.Parameters.Add(db.CreateParameter("projekt", this.ProjectName.Item1 + "\n" + this.ProjectName.Item2));
                }
                else if (!string.IsNullOrEmpty(this.ProjectName.Item1))
                {
                    cmd.Parameters.Add(db.CreateParameter("projekt", this.ProjectName.Item1));
                }
                else
                {
                    cmd.Parameters.Add(db.CreateParameter("projekt", "\n"));
                }

                cmd.Parameters.Add(db.CreateParameter("dbAnzeigen", this.PrintProjectFileName));
                cmd.ExecuteNonQuery();
            }
        }
    }
}
