/*
 * Supplies the OLE DB versions of the DatabaseConnection factory methods, so a derived connection
 * class only passes its connection string and database name to the base. Commands and adapters are
 * bound to the base's DbConnection, which is cast to OleDbConnection. Passed transactions,
 * commands and adapters are cast to their OLE DB types too, so objects from another provider cause
 * an InvalidCastException.
 */
using System.Data;
using System.Data.Common;
using System.Data.OleDb;

namespace BaseLibrary.Database
{
    public abstract class OleDatabaseConnection : DatabaseConnection
    {
        protected OleDatabaseConnection(string connectionString, string database) 
            : base(connectionString, database) { }

        protected override DbConnection CreateDbConnection(string connStr)
        {
            return new OleDbConnection(connStr);
        }

        public override DbCommand CreateCommand(string commandString)
        {
            return new OleDbCommand(commandString, (OleDbConnection)DbConnection);
        }

        public override DbCommand CreateCommand(string commandString, DbTransaction tr)
        {
            return new OleDbCommand(commandString, (OleDbConnection)DbConnection, (OleDbTransaction)tr);
        }

        public override DbCommandBuilder CreateCommandBuilder()
        {
            return new OleDbCommandBuilder();
        }

        public override DbCommandBuilder CreateCommandBuilder(DbDataAdapter da)
        {
           return new OleDbCommandBuilder((OleDbDataAdapter)da);
        }

        public override DbDataAdapter CreateDataAdapter(string selectQuery)
        {
            return new OleDbDataAdapter(selectQuery, (OleDbConnection)DbConnection);
        }

        public override DbDataAdapter CreateDataAdapter(DbCommand cmd)
        {
            return new OleDbDataAdapter((OleDbCommand)cmd);
        }

        public override DbParameter CreateParameter(string name, object value)
        {
            return new OleDbParameter(name, value);
        }

        public override DbParameter CreateParameter(string name, object value, DbType parameterType)
        {
            // The explicit DbType replaces the type OleDbParameter would otherwise infer from the
            // value.
            return new OleDbParameter(name, value) { DbType = parameterType};             
        }

        public override DataTable GetColumnSchema(string table, string column)
        {
            // The restriction order is catalog, schema, table, column. The nulls leave catalog and
            // schema unfiltered, and a null column returns every column of the table.
            return ((OleDbConnection)DbConnection).GetOleDbSchemaTable(OleDbSchemaGuid.Columns, new object[] { null, null, table, column });
        }
    }
}
