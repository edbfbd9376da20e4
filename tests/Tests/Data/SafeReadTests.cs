/*
 * Checks the Safe* extensions that read typed values from a SQLite reader and from a DataRow:
 * values from a filled row, defaults from an all-NULL row, the messages for an unknown column name
 * or index, and which type conversions a name or index lookup accepts.
 */
using System;
using System.Data;
using System.Data.Common;
using System.IO;
using BaseLibrary.Database;
using BaseLibrary.Extensions;
using Xunit;

namespace Tests.Data
{
    public class SafeReadTests
    {
        [Fact]
        public void ReaderGivesValuesOrDefaultsForNull()
        {
            using (var db = new SQLiteDatabaseConnection(Path.Combine(TestFiles.NewDirectory(), "Lesen.rdbs")))
            {
                db.Open();
                db.ExecuteCommand("CREATE TABLE W (Name TEXT, Anzahl INTEGER, Wert REAL, Aktiv BOOLEAN, Datum DATETIME)");
                // The second row is NULL in every column and supplies the default cases.
                db.ExecuteCommand("INSERT INTO W VALUES ('A', 7, 0.5, 1, '2020-01-02 03:04:05'), (NULL, NULL, NULL, NULL, NULL)");
                using (DbDataReader reader = db.ExecuteReader("SELECT * FROM W"))
                {
                    reader.Read();
                    Assert.Equal("A", reader.SafeToString("Name"));
                    Assert.Equal(7, reader.SafeToInt("Anzahl"));
                    // The same Anzahl column read by index 1, as a long.
                    Assert.Equal(7L, reader.SafeToLong(1));
                    Assert.Equal(0.5f, reader.SafeToFloat("Wert"));
                    Assert.True(reader.SafeToBool("Aktiv"));
                    Assert.Equal(new DateTime(2020, 1, 2, 3, 4, 5), reader.SafeToDateTime("Datum"));

                    reader.Read();
                    // For NULL the given default comes back; without one, the type's default: 0,
                    // false, DateTime.MinValue.
                    Assert.Equal("-", reader.SafeToString("Name", "-"));
                    Assert.Equal(0, reader.SafeToInt("Anzahl"));
                    Assert.Equal(2.5, reader.SafeToDouble("Wert", 2.5));
                    Assert.False(reader.SafeToBool(3));
                    Assert.Equal(DateTime.MinValue, reader.SafeToDateTime("Datum"));
                    Assert.Equal("leer", reader.SafeToObject("Name", "leer"));

                    // Both an unknown name and an index past the five columns throw
                    // IndexOutOfRangeException, each with its own message.
                    Assert.Equal("No column was found by the provided name 'Fehlt'",
                        Assert.Throws<IndexOutOfRangeException>(() => reader.SafeToInt("Fehlt")).Message);
                    Assert.Equal("No column was found with the provided index '5'",
                        Assert.Throws<IndexOutOfRangeException>(() => reader.SafeToDouble(5)).Message);
                }
            }
        }

        [Fact]
        public void DataRowNameLookupWidensOnlyDoubleToFloatAndLongToInt()
        {
            var table = new DataTable("T");
            table.Columns.Add("Wert", typeof(double));
            table.Columns.Add("Anzahl", typeof(long));
            table.Columns.Add("Name", typeof(string));
            // DataTable stores the null Name as DBNull, which SafeTo turns into the given default
            // "-".
            DataRow row = table.Rows.Add(1.5, 3L, null);

            // By name a double column converts to float and a long column to int.
            Assert.Equal(1.5f, row.SafeTo<float>("Wert"));
            Assert.Equal(3, row.SafeTo<int>("Anzahl"));
            Assert.Equal("-", row.SafeTo("Name", "-"));
            Assert.Equal(3L, row.SafeTo<long>(1));
            // By index the same double-to-float read throws, and by name double to int throws, so
            // only those two conversions through the name lookup are accepted.
            Assert.Throws<InvalidCastException>(() => row.SafeTo<float>(0));
            Assert.Throws<InvalidCastException>(() => row.SafeTo<int>("Wert"));
        }
    }
}
