using System.IO;
using System.Linq;
using System.Windows.Forms;
using BaseLibrary.Database;
using BaseLibrary.GlobalEnums;
using BaseLibrary.ProjectClasses;

namespace Tests.Ui
{
    /// <summary>
    /// Finds a dialog's controls by name, as a user sees them, and builds a small SQLite project
    /// (project, reference and address database) for the dialogs that read one.
    /// </summary>
    internal static class Ui
    {
        public static T Find<T>(Control root, string name) where T : Control
        {
            return (T)root.Controls.Find(name, true).Single();
        }

        public static void Click(Control root, string name)
        {
            Find<Button>(root, name).PerformClick();
        }

        /// <summary>
        /// dir/Net.rdbs linked to dir/NetRef.mdbs and dir/NetAdr.mdbs; areas Nord, Süd (and a
        /// blank one), last calculated area Süd unless another is given.
        /// </summary>
        public static string NewProject(string dir, string lastArea = "Süd")
        {
            string project = Path.Combine(dir, "Net.rdbs");
            string refDb = Path.Combine(dir, "NetRef.mdbs"), adrDb = Path.Combine(dir, "NetAdr.mdbs");
            Execute(refDb, "CREATE TABLE tabAllgemein (Nr INTEGER)");
            Execute(adrDb, "CREATE TABLE tabAdressen (Nr INTEGER)");
            Execute(project,
                "CREATE TABLE tabParaProjekt (Referenzdatenbank TEXT, Adressdatenbank TEXT)",
                "CREATE TABLE tabWVParaProjekt (Projektbez TEXT)",
                "INSERT INTO tabWVParaProjekt VALUES ('Netz')",
                "CREATE TABLE tabHalGeometrie (Entwässerungsgebiet TEXT)",
                "INSERT INTO tabHalGeometrie VALUES ('Süd'), ('Nord'), ('Süd'), (' '), (NULL)",
                "CREATE TABLE tabParaHydraulik (LetztesEntwäss TEXT)");
            using (var db = new SQLiteDatabaseConnection(project))
            {
                db.Open();
                using (var cmd = db.CreateCommand("INSERT INTO tabParaProjekt VALUES (@ref, @adr); INSERT INTO tabParaHydraulik VALUES (@area)"))
                {
                    cmd.Parameters.Add(db.CreateParameter("@ref", refDb));
                    cmd.Parameters.Add(db.CreateParameter("@adr", adrDb));
                    cmd.Parameters.Add(db.CreateParameter("@area", lastArea));
                    cmd.ExecuteNonQuery();
                }
            }
            return project;
        }

        /// <summary>Opens the project the way a program does, with both linked databases.</summary>
        public static Project Open(string project)
        {
            return new SQLiteProjectManager().OpenProjectUnsafe<WaterProjectSettings>(project, LisyProjectType.Water, DependencyDatabases.ReferenceAndAddressDatabase);
        }

        private static void Execute(string path, params string[] statements)
        {
            using (var db = new SQLiteDatabaseConnection(path))
            {
                db.Open();
                foreach (string sql in statements)
                {
                    db.ExecuteCommand(sql);
                }
            }
        }
    }
}
