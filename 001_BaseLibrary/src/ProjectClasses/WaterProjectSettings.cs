/*
 * Stores water project settings in two tables: the reference and address paths in tabParaProjekt
 * and the project name in tabWVParaProjekt. ReadSettings and WriteSettings each handle the two
 * tables one after the other.
 */
using BaseLibrary.Database;
using System.Data.Common;
using BaseLibrary.Extensions;

namespace BaseLibrary.ProjectClasses
{
    public class WaterProjectSettings : ProjectSettings
    {
        public override void ReadSettings(DatabaseConnection db)
        {
            using (DbCommand cmd = db.CreateCommand("SELECT Referenzdatenbank, Adressdatenbank FROM tabParaProjekt;"))
            using (DbDataReader reader = cmd.ExecuteReader())
            {
                // When tabParaProjekt has no row, the paths keep their earlier values and no error
                // is raised, unlike the name query below.
                if (reader.Read())
                {
                    // Paths are not trimmed here, so an address path written as a single space
                    // reads back as " ".
                    this.ReferenceDbPath = reader.SafeToString("Referenzdatenbank");
                    this.AddressDbPath = reader.SafeToString("Adressdatenbank");

                    // A stored value made of two double-quote characters is treated as no
                    // reference database.
                    if (ReferenceDbPath.Equals("\"\""))
                    {
                        this.ReferenceDbPath = string.Empty;
                    }
                }
            }

            using (DbCommand cmd = db.CreateCommand("SELECT Projektbez FROM tabWVParaProjekt;"))
            using (DbDataReader reader = cmd.ExecuteReader())
            {
                if (!reader.Read())
                {
                    throw new DatabaseException("ReadSettings: Failed to query table tabWVParaProjekt");
                }
                this.ProjectName = this.ParseProjectName(reader.SafeToString("Projektbez"));
                // This layout stores no display flag, so it is always true.
                this.PrintProjectFileName = true;
            }
        }

        public override void WriteSettings(DatabaseConnection db)
        {
            string command = "UPDATE tabParaProjekt SET Referenzdatenbank = @refDb, Adressdatenbank = @adrDb;";

            using (DbCommand cmd = db.CreateCommand(command))
            {
                cmd.Parameters.Add(db.CreateParameter("refDb", this.ReferenceDbPath));
                // An empty or null address path is stored as a single space.
                cmd.Parameters.Add(db.CreateParameter("adrDb", string.IsNullOrEmpty(AddressDbPath) ? " " : AddressDbPath));
                cmd.ExecuteNonQuery();
            }

            command = "UPDATE tabWVParaProjekt SET Projektbez=@projekt;";
            using (DbCommand cmd = db.CreateCommand(command))
            {
                // Same encoding as the sewer settings: the two parts joined with "\n", the first
                // part alone, or "\n" when both are empty.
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

                cmd.ExecuteNonQuery();
            }
        }
    }
}
