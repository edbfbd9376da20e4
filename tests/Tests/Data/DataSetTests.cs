/*
 * Checks BaseLibrary's SQLite and Access connections against files in fresh test directories:
 * edits made to selected rows are written back through DbResult, columns and schema are read,
 * database files are copied, bracketed Access-style SQL runs on SQLite, and the format of a file
 * or connection picks the connection and project manager class. OpenPoints creates the Punkte
 * table the first three SQLite facts share in form; each fact makes its own copy and disposes it
 * in a using block.
 */
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using BaseLibrary.Database;
using BaseLibrary.ProjectClasses;
using Xunit;

namespace Tests.Data
{
    public class DataSetTests
    {
        /// <summary>
        /// Creates Punkte in a new SQLite file with defaults for both flag columns and returns the
        /// open connection, which the caller disposes.
        /// </summary>
        private static SQLiteDatabaseConnection OpenPoints(string dir)
        {
            var db = new SQLiteDatabaseConnection(Path.Combine(dir, "Punkte.rdbs"));
            db.Open();
            db.ExecuteCommand("CREATE TABLE Punkte (Nr INTEGER PRIMARY KEY, Name TEXT, Aktiv BOOLEAN DEFAULT 1, Fest BOOLEAN DEFAULT 0)");
            return db;
        }

        [Fact]
        public void SelectedRowsAreEditedAndWrittenBack()
        {
            using (SQLiteDatabaseConnection db = OpenPoints(TestFiles.NewDirectory()))
            {
                using (DbResult result = db.Select("SELECT * FROM [Punkte]"))
                {
                    DataTable table = result.DataSet.Tables[0];
                    // Only Nr and Name are given; the read-back later expects Aktiv true and Fest
                    // false, matching the table's defaults.
                    table.Rows.Add(1, "P1");
                    table.Rows.Add(2, "P2");
                    // Update writes the added rows through db while the DbResult is still
                    // undisposed, inside its using block.
                    result.Update(db);
                }
                using (DbCommand cmd = db.CreateCommand("SELECT * FROM Punkte WHERE Nr = @nr"))
                {
                    // The parameter restricts the result to row 2, so editing the first returned
                    // row and updating must change only that row.
                    cmd.Parameters.Add(db.CreateParameter("@nr", 2));
                    using (DbResult result = db.Select(cmd))
                    {
                        result.DataSet.Tables[0].Rows[0]["Name"] = "Zwei";
                        result.Update(db);
                    }
                }
                using (DbResult result = db.Select("SELECT Nr, Name, Aktiv, Fest FROM Punkte ORDER BY Nr"))
                {
                    DataRow[] rows = result.DataSet.Tables[0].Rows.Cast<DataRow>().ToArray();
                    // The row read back holds integers as long and the BOOLEAN columns as bool.
                    Assert.Equal(new object[] { 1L, "P1", true, false }, rows[0].ItemArray);
                    Assert.Equal("Zwei", rows[1]["Name"]);
                    // Delete only marks the row; it leaves the table when Update runs, so one row
                    // remains.
                    rows[0].Delete();
                    result.Update(db);
                }
                Assert.Equal(1L, db.ExecuteScalar("SELECT COUNT(*) FROM Punkte"));
            }
        }

        [Fact]
        public void ReadsColumnsAndSchemaAndCopiesTheDatabaseFile()
        {
            string dir = TestFiles.NewDirectory();
            string copy = Path.Combine(dir, "Kopie.rdbs");
            using (SQLiteDatabaseConnection db = OpenPoints(dir))
            {
                // Columns come back in table order.
                Assert.Equal(new[] { "Nr", "Name", "Aktiv", "Fest" }, db.GetColumns("Punkte").Cast<DataColumn>().Select(c => c.ColumnName));
                DataTable schema = db.GetColumnSchema("Punkte", "Name");
                // The schema for one column has exactly one row, and its COLUMN_NAME is that
                // column.
                Assert.Equal("Name", Assert.Single(schema.Rows.Cast<DataRow>())["COLUMN_NAME"]);

                // The copy is opened after this connection is disposed and must contain Punkte.
                db.Replicate(copy);
                // Copying onto the database's own path, differing only in case, throws IOException
                // instead of overwriting the source.
                Assert.Throws<IOException>(() => db.Replicate(db.Database.ToUpper()));
            }
            using (var replica = new SQLiteDatabaseConnection(copy))
            {
                replica.Open();
                Assert.Contains("Punkte", replica.GetTableNames());
            }
        }

        [Fact]
        public void AnAccessConnectionCopiesItsDatabaseFileWithoutOpeningIt()
        {
            string dir = TestFiles.NewDirectory();
            string original = Path.Combine(dir, "Netz.mdb"), copy = Path.Combine(dir, "Kopie.mdb");
            // Any bytes serve here: the Access connection is never opened, and Replicate copies
            // the file byte for byte.
            File.WriteAllBytes(original, new byte[] { 0, 1, 2, 3 });
            using (var db = new AccessDatabaseConnection(original))
            {
                db.Replicate(copy);
            }
            Assert.Equal(File.ReadAllBytes(original), File.ReadAllBytes(copy));
        }

        [Fact]
        public void AccessStyleSqlIsAdaptedOutsideStringLiterals()
        {
            using (SQLiteDatabaseConnection db = OpenPoints(TestFiles.NewDirectory()))
            {
                db.ExecuteCommand("INSERT INTO [Punkte] ([Nr], [Name]) VALUES (1, '[a]')");
                // Brackets around names and LEN are translated for SQLite, while "[a]" inside the
                // string literals stays as it is, so LEN gives 3 and the comparison matches.
                Assert.Equal("[a]", db.ExecuteScalar("SELECT [Name] FROM [Punkte] WHERE LEN([Name]) = 3 AND [Name] = '[a]'"));
            }
        }

        [Fact]
        public void DetectsTheFormatOfAFileAndAConnection()
        {
            string dir = TestFiles.NewDirectory();
            string sqlite = Path.Combine(dir, "a.rdbs");
            using (var created = new SQLiteDatabaseConnection(sqlite)) { created.Open(); created.ExecuteCommand("CREATE TABLE t (x)"); }
            string access = Path.Combine(dir, "a.mdb");
            File.WriteAllBytes(access, new byte[] { 0, 1, 0, 0, 83, 116, 97, 110, 100, 97, 114, 100, 32, 74, 101, 116, 32, 68, 66 });
            string tiny = Path.Combine(dir, "kurz.rdbs");
            // A six-character text file with an .rdbs extension; it is expected to be classed as
            // ACCESS below.
            File.WriteAllText(tiny, "SQLite");

            // The factory chooses the connection class from the file itself; the opened SQLite
            // file is SQLITEV3 and gets a SQLite project manager.
            using (DatabaseConnection db = DatabaseConnectionFactory.Create(sqlite))
            {
                db.Open();
                Assert.IsType<SQLiteDatabaseConnection>(db);
                Assert.Equal(DatabaseFormat.SQLITEV3, DatabaseFormatTools.DetermineDatabaseFormat(db));
                Assert.IsType<SQLiteProjectManager>(ProjectManagerFactory.Create(sqlite));
            }
            Assert.Equal(DatabaseFormat.ACCESS, DatabaseFormatTools.DetermineDatabaseFormat(tiny));
            // An Access connection is only made here, never opened (Mono has no OLE DB).
            DatabaseConnection accessDb = DatabaseConnectionFactory.Create(access);
            // The .mdb header makes the factory return an Access connection, and format detection
            // on that unopened connection still gives ACCESS.
            Assert.IsType<AccessDatabaseConnection>(accessDb);
            Assert.Equal(DatabaseFormat.ACCESS, DatabaseFormatTools.DetermineDatabaseFormat(accessDb));
            Assert.IsType<AccessProjectManager>(ProjectManagerFactory.Create(access));
        }
    }
}
