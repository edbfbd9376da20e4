using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;

namespace BaseLibrary.Database
{
    /// <summary>
    /// Base of the provider specific connections. Dispose closes the connection, so a using block
    /// is enough to release the database and its lock file.
    /// </summary>
    public abstract class DatabaseConnection : IDisposable
    {
        private readonly string connectionString;
        private DbConnection dbConnection;

        protected DatabaseConnection(string connectionString, string database)
        {
            this.connectionString = connectionString;
            Database = database;
        }

        /// <summary>
        /// The database path as given to the constructor.
        /// </summary>
        public string Database { get; }

        protected DbConnection DbConnection => dbConnection;

        public bool IsOpen => dbConnection != null && dbConnection.State == ConnectionState.Open;

        public virtual void Open()
        {
            if (IsOpen)
            {
                return;
            }
            dbConnection = CreateDbConnection(connectionString);
            dbConnection.Open();
        }

        public virtual void Close()
        {
            if (dbConnection != null)
            {
                dbConnection.Dispose();
                dbConnection = null;
            }
        }

        protected abstract DbConnection CreateDbConnection(string connStr);
        public abstract DbCommand CreateCommand(string commandString);
        public abstract DbCommand CreateCommand(string commandString, DbTransaction tr);
        public abstract DbCommandBuilder CreateCommandBuilder();
        public abstract DbCommandBuilder CreateCommandBuilder(DbDataAdapter da);
        public abstract DbDataAdapter CreateDataAdapter(string selectQuery);
        public abstract DbDataAdapter CreateDataAdapter(DbCommand cmd);
        public abstract DbParameter CreateParameter(string name, object value);
        public abstract DbParameter CreateParameter(string name, object value, DbType parameterType);

        public virtual DbResult Select(string query)
        {
            return Fill(CreateDataAdapter(query));
        }

        public virtual DbResult Select(DbCommand cmd)
        {
            return Fill(CreateDataAdapter(cmd));
        }

        private static DbResult Fill(DbDataAdapter adapter)
        {
            DataSet dataSet = new DataSet();
            adapter.Fill(dataSet);
            return new DbResult(dataSet, adapter);
        }

        public virtual DataTable GetColumnSchema(string table, string column)
        {
            // One row per column, as the OLE DB column schema gives it.
            DataTable schema = DbConnection.GetSchema("Columns", new string[] { null, null, table, column });
            return schema;
        }

        public virtual DataColumnCollection GetColumns(string table)
        {
            using (var dbResult = Select(string.Format("SELECT * FROM [{0}] WHERE 1 = 0", table)))
            {
                return dbResult.DataSet.Tables[0].Columns;
            }
        }

        /// <summary>
        /// Copies the database file to the replica path.
        /// </summary>
        public virtual void Replicate(string replicaName)
        {
            if (Database.Equals(replicaName, StringComparison.CurrentCultureIgnoreCase))
            {
                throw new IOException("Can't overwrite database with itself");
            }
            File.Copy(Database, replicaName, true);
        }

        public int ExecuteCommand(string commandString)
        {
            using (DbCommand cmd = CreateCommand(commandString))
            {
                return cmd.ExecuteNonQuery();
            }
        }

        public DbDataReader ExecuteReader(string commandString)
        {
            return CreateCommand(commandString).ExecuteReader();
        }

        public object ExecuteScalar(string commandString)
        {
            using (DbCommand cmd = CreateCommand(commandString))
            {
                return cmd.ExecuteScalar();
            }
        }

        /// <summary>
        /// Names of the user tables of the database.
        /// </summary>
        public HashSet<string> GetTableNames()
        {
            HashSet<string> tableNames = new HashSet<string>(StringComparer.CurrentCultureIgnoreCase);
            foreach (DataRow row in DbConnection.GetSchema("Tables").Rows)
            {
                string type = row["TABLE_TYPE"].ToString();
                if (type.Equals("TABLE", StringComparison.OrdinalIgnoreCase))
                {
                    tableNames.Add(row["TABLE_NAME"].ToString());
                }
            }
            return tableNames;
        }

        /// <summary>
        /// Tells by its lock file whether a database is open. Deleting the lock file works only
        /// when no process holds it open: a missing or deletable lock file means not in use, and a
        /// deletable one is removed as a side effect. Any exception means in use.
        /// </summary>
        protected static bool LockFileInUse(string dbPath, string lockFileExtension)
        {
            try
            {
                string sLockfile = Path.ChangeExtension(dbPath, lockFileExtension);
                if (!File.Exists(sLockfile))
                {
                    return false;
                }

                File.Delete(sLockfile);
            }
            catch (Exception)
            {
                return true;
            }

            return false;
        }

        public void Dispose()
        {
            Close();
            GC.SuppressFinalize(this);
        }
    }
}
