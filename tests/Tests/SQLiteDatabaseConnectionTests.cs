/*
 * Exercises SQLiteDatabaseConnection end to end. Open creates a lock file beside the database with
 * the same name and an .ldbs extension. Parameterised inserts and readers then work on a new
 * table, and disposing the connection removes the lock file.
 */
using System.Data;
using System.Data.Common;
using System.IO;
using BaseLibrary.Database;
using Xunit;

namespace Tests
{
    public class SQLiteDatabaseConnectionTests
    {
        [Fact]
        public void WritesAndReadsRowsWithParametersAndKeepsLockFileWhileOpen()
        {
            string dir = TestFiles.NewDirectory();
            string dbPath = Path.Combine(dir, "data.rdbs");
            string lockPath = Path.Combine(dir, "data.ldbs");

            using (var db = new SQLiteDatabaseConnection(dbPath))
            {
                db.Open();
                Assert.True(File.Exists(lockPath));

                db.ExecuteCommand("CREATE TABLE Punkte (Nr INTEGER PRIMARY KEY, Name TEXT, Hoehe REAL)");
                for (int i = 1; i <= 2; i++)
                {
                    using (DbCommand cmd = db.CreateCommand("INSERT INTO Punkte (Nr, Name, Hoehe) VALUES (@nr, @name, @hoehe)"))
                    {
                        cmd.Parameters.Add(db.CreateParameter("@nr", i));
                        cmd.Parameters.Add(db.CreateParameter("@name", "P" + i));
                        // Sent as single precision: 100.5f + 1 is 101.5, which GetDouble returns
                        // to three decimals.
                        cmd.Parameters.Add(db.CreateParameter("@hoehe", 100.5f + i, DbType.Single));
                        cmd.ExecuteNonQuery();
                    }
                }

                // Square brackets around the table name are accepted.
                using (DbDataReader reader = db.ExecuteReader("SELECT Nr, Name, Hoehe FROM [Punkte] ORDER BY Nr"))
                {
                    Assert.True(reader.Read());
                    Assert.Equal("P1", reader.GetString(1));
                    Assert.Equal(101.5, reader.GetDouble(2), 3);
                    Assert.True(reader.Read());
                    // Integer columns come back as Int64, as does COUNT(*) below.
                    Assert.Equal(2L, reader.GetInt64(0));
                    Assert.False(reader.Read());
                }
                Assert.Equal(2L, db.ExecuteScalar("SELECT COUNT(*) FROM Punkte"));
                Assert.Contains("Punkte", db.GetTableNames());
            }

            Assert.False(File.Exists(lockPath));
        }
    }
}
