/*
 * Connects to a SQLite file through System.Data.SQLite while accepting SQL written for Access.
 * Command and adapter texts built from strings are rewritten so square-bracket identifiers become
 * double quotes and LEN( becomes LENGTH(. Open and Close can hold a sibling .ldbs lock file and
 * then delete it, and DatabaseInUse checks that same extension. Select results get Boolean column
 * defaults copied from the table schema, and helper methods attach, detach and look up databases
 * under an alias.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.IO;
using System.Text.RegularExpressions;

namespace BaseLibrary.Database
{
    /// <summary>
    /// Represents a SQLite database connection instance.
    /// </summary>
    public class SQLiteDatabaseConnection : DatabaseConnection
    {
        /// <summary>
        /// True when built through the one-argument constructor.
        /// </summary>
        private bool createLockFile;
        /// <summary>
        /// Held open from Open until Close with FileShare.Read, so other processes can only read
        /// the lock file while this connection is open.
        /// </summary>
        private FileStream dbLockFileStream;

        /// <summary>
        /// Create a SQLite instance.
        /// </summary>
        /// <param name="databasePath">Absolute path including the filename</param>
        public SQLiteDatabaseConnection(string databasePath) : this(databasePath, true) { }

        /// <summary>
        /// Create a SQLite instance.
        /// </summary>
        /// <param name="databasePath">Absolute path including the filename</param>
        /// <param name="createLockFile">Create a lock file on database connection</param>
        public SQLiteDatabaseConnection(string databasePath, bool createLockFile) :
            base(string.Format(ConnectionStrings.SQLite, ProcessDatabasePath(databasePath)), databasePath)
        {
            // The connection string uses the path adjusted by ProcessDatabasePath, but the
            // Database name given to the base keeps the path as passed. The lock-file and
            // Replicate logic work on that original path.
            this.createLockFile = createLockFile;
        }

        #region DatabaseConnection Members
        public override void Open()
        {
            // The base connection opens first, so the lock file appears only after the connection
            // succeeds. A failure to create the lock is ignored and leaves the connection usable.
            base.Open();
            if (createLockFile)
            {
                try
                {
                    // The lock sits beside the database with a changed extension, e.g.
                    // C:\data\net.rdbs gives C:\data\net.ldbs.
                    dbLockFileStream = new FileStream(Path.ChangeExtension(Database, ".ldbs"), FileMode.OpenOrCreate, FileAccess.Read, FileShare.Read);
                }
                catch { }
            }
        }

        public override void Close()
        {
            base.Close();
            if (createLockFile)
            {
                if (dbLockFileStream != null)
                {
                    // The stream is released before the delete, since this process's open handle
                    // would otherwise block File.Delete. A failed delete is ignored.
                    dbLockFileStream.Dispose();
                }
                try
                {
                    File.Delete(Path.ChangeExtension(Database, ".ldbs"));
                }
                catch { }
            }
        }

        protected override DbConnection CreateDbConnection(string connStr)
        {
            return new SQLiteConnection(connStr);
        }

        public override DbCommand CreateCommand(string commandString)
        {
            // Every string-built command passes through ValidateQuery so Access-style SQL runs on
            // SQLite.
            return new SQLiteCommand(ValidateQuery(commandString), (SQLiteConnection)DbConnection);
        }

        public override DbCommand CreateCommand(string commandString, DbTransaction tr)
        {
            return new SQLiteCommand(ValidateQuery(commandString), (SQLiteConnection)DbConnection, (SQLiteTransaction)tr);
        }

        public override DbCommandBuilder CreateCommandBuilder()
        {
            return new SQLiteCommandBuilder();
        }

        public override DbCommandBuilder CreateCommandBuilder(DbDataAdapter da)
        {
            return new SQLiteCommandBuilder((SQLiteDataAdapter)da);
        }

        public override DbDataAdapter CreateDataAdapter(string selectQuery)
        {
            return new SQLiteDataAdapter(ValidateQuery(selectQuery), (SQLiteConnection)DbConnection);
        }

        public override DbDataAdapter CreateDataAdapter(DbCommand cmd)
        {
            return new SQLiteDataAdapter((SQLiteCommand)cmd);
        }

        public override DbParameter CreateParameter(string name, object value)
        {
            return new SQLiteParameter(name, value);
        }

        public override DbParameter CreateParameter(string name, object value, DbType parameterType)
        {            
            SQLiteParameter p = new SQLiteParameter(name, value);
            // A Single parameter is sent as Double, because SQLite stores floating-point values as
            // 8-byte REAL. Other types are passed through unchanged.
            if (parameterType == DbType.Single)
            {
                p.DbType = DbType.Double;
            }
            else
            {
                p.DbType = parameterType;
            }
            return p;
        }

        public override DbResult Select(string query)
        {
            DbResult dbResult = base.Select(query);

            // Defaults are applied to the first result table only when a table name can be parsed
            // from the query. Joins or subqueries that yield no name skip this step.
            string tableName = SqlTools.ParseTableNameFromSelectQuery(query);
            if (!string.IsNullOrWhiteSpace(tableName))
            {
                SetDefaultBoolValuesFromTableSchema(dbResult.DataSet.Tables[0], tableName);
            }

            return dbResult;
        }

        public override DbResult Select(DbCommand cmd)
        {
            DbResult dbResult = base.Select(cmd);

            string tableName = SqlTools.ParseTableNameFromSelectQuery(cmd.CommandText);
            if (!string.IsNullOrWhiteSpace(tableName))
            {
                SetDefaultBoolValuesFromTableSchema(dbResult.DataSet.Tables[0], tableName);
            }

            return dbResult;
        }

        /// <summary>
        /// Get the column schema for a table specified by name.
        /// </summary>
        /// <param name="table">Table</param>
        /// <returns>Column schema of the specified table.</returns>
        public override DataColumnCollection GetColumns(string table)
        {
            // Embedded double quotes are doubled to keep the identifier quoted, and null becomes
            // an empty name. LIMIT 0 loads the column schema without any rows.
            string escapedTable = (table ?? string.Empty).Replace("\"", "\"\"");
            using (var dbResult = Select($"SELECT * FROM \"{escapedTable}\" LIMIT 0;"))
            {
                return dbResult.DataSet.Tables[0].Columns;
            }
        }

        public override void Replicate(string replicaName)
        {
            // Only an identical path string, ignoring case, is rejected. The copy then overwrites
            // any existing replica file.
            if (Database.Equals(replicaName, StringComparison.CurrentCultureIgnoreCase))
            {
                throw new IOException("Can't overwrite database with itself");
            }
            File.Copy(Database, replicaName, true);
        }
        #endregion

        #region Internal Methods

        internal static bool DatabaseInUse(string dbPath)
        {
            // Uses the same .ldbs extension that Open creates for the lock file.
            return LockFileInUse(dbPath, ".ldbs");
        }

        public void AttachDatabase(string dbPath, string aliasName)
        {
            // Single quotes are doubled for the SQL string literal, e.g. C:\a'b.rdbs becomes
            // 'C:\a''b.rdbs'. A null path throws here, while a null alias becomes an empty string.
            string path = dbPath.Replace("'", "''");
            string alias = (aliasName ?? string.Empty).Replace("'", "''");
            ExecuteCommand($"ATTACH DATABASE '{path}' AS '{alias}'");
        }

        public void DetachDatabase(string aliasName)
        {
            string alias = (aliasName ?? string.Empty).Replace("'", "''");
            ExecuteCommand($"DETACH DATABASE '{alias}'");
        }

        public bool IsDatabaseAttached(string aliasName)
        {
            return !string.IsNullOrWhiteSpace(GetAttachedDatabasePath(aliasName));
        }

        public string GetAttachedDatabasePath(string aliasName)
        {
            // database_list returns seq, name and file per database, so ordinal 1 is the alias and
            // ordinal 2 is the file path.
            using (var reader = ExecuteReader("PRAGMA database_list;"))
            {
                while (reader.Read())
                {
                    string dbAliasName = reader.GetString(1);
                    string filePath = reader.GetString(2);

                    // The alias is compared ignoring case, and a null aliasName throws. An
                    // attached database with an empty file path, such as an in-memory one, makes
                    // IsDatabaseAttached return false.
                    if (aliasName.Equals(dbAliasName, StringComparison.CurrentCultureIgnoreCase))
                    {
                        return filePath;
                    }
                }
            }
            return null;
        }

        #endregion

        private string ValidateQuery(string query)
        {
            // Brackets are replaced before LEN, and each rewrite works on the whole statement
            // text.
            return ReplaceLenKeyword(ReplaceEscapeBrackets(query));
        }

        private string ReplaceEscapeBrackets(string query)
        {
            // Quoted literals are matched first and returned unchanged, so brackets inside strings
            // survive. A match of length 1 can only be a lone bracket, since a literal is at least
            // two characters. For example, [Name]='[a]' becomes "Name"='[a]'.
            return Regex.Replace(query, @"'[^']*'|([\[\]])", m => m.Length == 1 ? "\"" : m.Value);
        }

        private string ReplaceLenKeyword(string query)
        {
            // The match ignores case, so len(Name) becomes LENGTH(Name).
            return Regex.Replace(query, @"LEN\(", "LENGTH(", RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// Set the default values of data columns to values specified in sql schema.
        /// SQLITE dataset nor dataadapter provide functionality to set default values of columns except in xml files
        /// </summary>
        /// <param name="dt">Table</param>
        /// <param name="tableName">Table name to request schema</param>
        private void SetDefaultBoolValuesFromTableSchema(DataTable dt, string tableName)
        {
            // Keys are upper-cased column names, so matching against DataTable columns ignores
            // case.
            Dictionary<string, bool> schema = new Dictionary<string, bool>();

            string escapedTableName = tableName.Replace("'", "''");
            using (var r = ExecuteReader($"PRAGMA table_info('{escapedTableName}')"))
            {
                while (r.Read())
                {
                    // Only columns declared exactly as BOOLEAN, in any case, are considered. A
                    // declared type such as BOOL is skipped.
                    if (r.GetString(r.GetOrdinal("type")).ToUpper().Equals("BOOLEAN"))
                    {
                        object value = r.GetValue(r.GetOrdinal("dflt_value"));

                        // The default must parse as an integer, so 0 gives false and any other
                        // number gives true. A non-numeric default is skipped.
                        if (value != DBNull.Value && int.TryParse(value.ToString(), out int defaultValue))
                        {
                            string name = r.GetString(r.GetOrdinal("name"));
                            schema[name.ToUpper()] = defaultValue != 0;
                        }
                    }
                }
            }

            // Returning here leaves the DataTable untouched when no Boolean defaults were found.
            if (schema.Count == 0)
            {
                return;
            }

            foreach (DataColumn dc in dt.Columns)
            {
                string name = dc.ColumnName.ToUpper();
                if (schema.ContainsKey(name))
                {
                    dc.DefaultValue = schema[name];
                }
            }
        }

        private static string ProcessDatabasePath(string databasePath)
        {
            // A UNC path gets two more leading backslashes, e.g. \\srv\share\a.rdbs becomes
            // \\\\srv\share\a.rdbs. Other paths pass unchanged.
            if (databasePath.StartsWith("\\\\"))
            {
                databasePath = databasePath.Insert(0, "\\\\");
            }

            return databasePath;
        }
    }
}
