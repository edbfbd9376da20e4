using System.IO;
using System.Linq;
using System.Windows.Forms;
using BaseLibrary.Database;
using BaseLibrary.GlobalEnums;
using BaseLibrary.ProjectClasses;
using Tests.Projects;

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
            ProjectFiles.Create(refDb, "CREATE TABLE tabAllgemein (Nr INTEGER)");
            ProjectFiles.Create(adrDb, "CREATE TABLE tabAdressen (Nr INTEGER)");
            ProjectFiles.Create(project,
                "CREATE TABLE tabParaProjekt (Referenzdatenbank TEXT, Adressdatenbank TEXT)",
                "CREATE TABLE tabWVParaProjekt (Projektbez TEXT)",
                "INSERT INTO tabWVParaProjekt VALUES ('Netz')",
                "CREATE TABLE tabHalGeometrie (Entwässerungsgebiet TEXT)",
                "INSERT INTO tabHalGeometrie VALUES ('Süd'), ('Nord'), ('Süd'), (' '), (NULL)",
                "CREATE TABLE tabParaHydraulik (LetztesEntwäss TEXT)");
            using (var db = new SQLiteDatabaseConnection(project))
            {
                db.Open();
                ProjectFiles.Insert(db, "INSERT INTO tabParaProjekt VALUES (@p0, @p1); INSERT INTO tabParaHydraulik VALUES (@p2)", refDb, adrDb, lastArea);
            }
            return project;
        }

        /// <summary>Opens the project the way a program does, with both linked databases.</summary>
        public static Project Open(string project)
        {
            return new SQLiteProjectManager().OpenProjectUnsafe<WaterProjectSettings>(project, LisyProjectType.Water, DependencyDatabases.ReferenceAndAddressDatabase);
        }
    }
}
