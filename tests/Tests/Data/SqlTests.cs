/*
 * Checks the SqlGenerator classes and SqlTools against SQLite: a composed SELECT with a left outer
 * join, OR and NOT conditions and descending order is evaluated to text and run, a query serves as
 * a join operand, numbers and dates are formatted whatever the thread culture, and SELECT, DELETE,
 * INSERT and UPDATE statements are built. The last fact reads a project's calculation method and
 * version rows through RdbTools. Open creates a new database for each call and runs the given
 * setup commands in order.
 */
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Threading;
using BaseLibrary.Database;
using BaseLibrary.Database.SqlGenerator;
using BaseLibrary.GlobalEnums;
using Xunit;

namespace Tests.Data
{
    public class SqlTests
    {
        private static SQLiteDatabaseConnection Open(params string[] commands)
        {
            var db = new SQLiteDatabaseConnection(Path.Combine(TestFiles.NewDirectory(), "Sql.rdbs"));
            db.Open();
            foreach (string command in commands)
            {
                db.ExecuteCommand(command);
            }
            return db;
        }

        [Fact]
        public void ComposedSelectRunsOnTheDatabase()
        {
            using (SQLiteDatabaseConnection db = Open(
                "CREATE TABLE Haltung (Nr INTEGER, Name TEXT, Knoten INTEGER)", "CREATE TABLE Knoten (Nr INTEGER, Hoehe REAL)",
                "INSERT INTO Haltung VALUES (1, 'H1', 10), (2, 'H2', 20), (3, 'H3', 30)", "INSERT INTO Knoten VALUES (10, 1.5), (20, 2.5), (30, 3.5)"))
            {
                var haltung = new Table("Haltung");
                // "k" is the alias the condition and ordering use to reach Hoehe.
                var knoten = new Table("Knoten", "k");
                var join = new Join();
                join.JoinWhat(haltung, Join.JoinType.LEFT_OUTER_JOIN, knoten);
                join.JoinOnEq(haltung.GetColName("Knoten"), knoten.GetColName("Nr"));
                var query = new SelectQuery
                {
                    SelectExpression = new ExpressionList(new Expression[] { new StringExpression(haltung.GetColName("Name")), new StringExpression("k.Hoehe") }),
                    FromExpression = join,
                    WhereExpression = new OrOperator(new Condition("k.Hoehe > 3"), new Not(new Condition(SqlTools.Format("k.Hoehe > {0}", 2.0)))),
                    OrderExpression = new OrderBy("k.Hoehe", OrderBy.Order.DESC)
                };

                using (DbResult result = db.Select(query.Evaluate()))
                {
                    DataRowCollection rows = result.DataSet.Tables[0].Rows;
                    Assert.Equal(2, rows.Count);
                    // ItemArray follows the two select expressions: Name, then Hoehe.
                    Assert.Equal(new object[] { "H3", 3.5 }, rows[0].ItemArray);
                    Assert.Equal("H1", rows[1][0]);
                }
                // An empty ExpressionList evaluates to "*", an aliased table to "name AS [alias]"
                // in parentheses, and the clauses are joined with "\n".
                Assert.Equal("SELECT * \nFROM (k AS [k])", new SelectQuery { SelectExpression = new ExpressionList(), FromExpression = new Table("k", "k") }.Evaluate());
                // A query with nothing set cannot be evaluated.
                Assert.Throws<InvalidOperationException>(() => new SelectQuery().Evaluate());

                // A query as a join operand.
                var knotenNr = new SelectQuery { SelectExpression = new StringExpression("Nr AS KnotenNr"), FromExpression = new Table("Knoten") };
                // Each of the three Haltung rows matches one Knoten row through the subquery's
                // KnotenNr column.
                var subJoin = new Join();
                subJoin.JoinInner(knotenNr, new Table("Haltung", "h"));
                subJoin.JoinOnEq("KnotenNr", "h.Knoten");
                // Only FromExpression is set on this query.
                using (DbResult result = db.Select(new SelectQuery { FromExpression = subJoin }.Evaluate()))
                {
                    Assert.Equal(3, result.DataSet.Tables[0].Rows.Count);
                }
            }
        }

        [Fact]
        public void BuildsStatementsWithInvariantNumbersAndParameters()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // German culture writes decimal commas; the expected texts keep points, so Format and
            // FormatDateTime must use invariant formatting.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Assert.Equal("x = 1.5 AND y = 2.25", SqlTools.Format("x = {0} AND y = {1}", 1.5, 2.25));
                var date = new DateTime(2020, 1, 2, 3, 4, 5, 678);
                // Access dates go between # and drop milliseconds; SQLite gets a quoted string
                // that keeps them.
                Assert.Equal("#2020-01-02 03:04:05#", SqlTools.FormatDateTime(date, DatabaseFormat.ACCESS));
                Assert.Equal("'2020-01-02 03:04:05.678'", SqlTools.FormatDateTime(date, DatabaseFormat.SQLITEV3));
            }
            finally
            {
                // Restored in finally so later tests on this thread keep their culture even when
                // an assertion fails.
                Thread.CurrentThread.CurrentCulture = culture;
            }
            // Null columns give "*", and a blank condition and a null order add no clause.
            Assert.Equal("SELECT * FROM T", SqlTools.CreateSelectStatement((string[])null, "T", " ", null));
            Assert.Equal("SELECT a, b FROM T WHERE a = 1 ORDER BY b", SqlTools.CreateSelectStatement(new[] { "a", "b" }, "T", "a = 1", "b"));
            Assert.Equal("DELETE FROM T WHERE Nr = 3;", SqlTools.CreateDeleteStatement("T", "Nr", "3"));

            using (SQLiteDatabaseConnection db = Open("CREATE TABLE T (Nr INTEGER, Name TEXT)"))
            {
                var source = new DataTable();
                source.Columns.Add("Name");
                source.Columns.Add("Nr", typeof(int));
                // The source table orders its columns Name, Nr, unlike the target; the statements
                // are built from the selected result's columns, which give that table's layout.
                DataRow row = source.Rows.Add("Eins", 1);
                using (DbResult result = db.Select("SELECT Nr, Name FROM T"))
                {
                    DataColumnCollection columns = result.DataSet.Tables[0].Columns;
                    SqlTools.CreateInsertStatement(db, columns, "T", row).ExecuteNonQuery();
                    row["Name"] = "Neu";
                    // Changes the Name of the row whose Nr is "1".
                    SqlTools.CreateUpdateStatement(db, columns, "T", "Nr", "1", row).ExecuteNonQuery();
                }
                Assert.Equal("Neu", db.ExecuteScalar("SELECT Name FROM T WHERE Nr = 1"));
                // Building an insert from a plain array of column names with this row throws
                // ArgumentException.
                Assert.Throws<ArgumentException>(() => SqlTools.CreateInsertStatement(db, new[] { "Nr" }, "T", row));
            }
        }

        [Fact]
        public void ReadsCalculationMethodAndVersionsOfAProject()
        {
            using (SQLiteDatabaseConnection db = Open(
                "CREATE TABLE tabParaHydraulik (Verfahren INTEGER)",
                "CREATE TABLE tab_Version (Datenbankversion REAL, Projekttyp INTEGER, LCID INTEGER, LisyPfad TEXT, Computername TEXT, Benutzername TEXT, Anpassungsdatum DATETIME)",
                "INSERT INTO tab_Version VALUES (8.1, 1, 1031, 'C:\\Lisy', 'PC1', 'anna', '2021-05-06 07:08:09'), (8.3, 1, 1031, NULL, NULL, NULL, NULL), (9.5, 4, 1033, NULL, NULL, NULL, NULL)"))
            {
                // An empty tabParaHydraulik gives Stationary; after a row with Verfahren 1 the
                // result is Instationary.
                Assert.Equal(HydraulicCalculationMethod.Stationary, RdbTools.GetCalculationMethod(db));
                db.ExecuteCommand("INSERT INTO tabParaHydraulik VALUES (1)");
                Assert.Equal(HydraulicCalculationMethod.Instationary, RdbTools.GetCalculationMethod(db));

                // Sewage expects 8.3, the higher of the two rows sharing Projekttyp 1; Water
                // matches no row and gives 0.
                Assert.Equal(8.3f, RdbTools.GetProjectVersion(db, LisyProjectType.Sewage));
                Assert.Equal(0f, RdbTools.GetProjectVersion(db, LisyProjectType.Water));

                // The info comes from the 8.1 row, the one with user, LCID and date filled, not
                // from the higher 8.3 row; Water has no row and gets null.
                ProjectVersionInfo info = RdbTools.GetProjectVersionInfo(db, LisyProjectType.Sewage);
                Assert.Equal(8.1f, info.Version);
                Assert.Equal(1031, info.LCID);
                Assert.Equal("anna", info.UserName);
                Assert.Equal(new DateTime(2021, 5, 6, 7, 8, 9), info.Date);
                Assert.Null(RdbTools.GetProjectVersionInfo(db, LisyProjectType.Water));
            }
        }
    }
}
