/*
 * Builds SQL statement text and parameterized DbCommands for select, insert, update and delete,
 * and formats numbers and dates as SQL literals. The string builders write @name placeholders, and
 * the DbCommand overloads call those builders and then add one parameter per column through the
 * DatabaseConnection, so placeholder and parameter names come from the same column list. Date
 * literals follow the syntax of the database format found for a connection. A small parser pulls
 * the single table name out of simple SELECT queries.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using System.Text;
using BaseLibrary.Extensions;

namespace BaseLibrary.Database
{
    public static class SqlTools
    {
        // NumberFormatInfo to ensure that floating point values are always formatted with a '.' and not a ','
        private static System.Globalization.NumberFormatInfo nfi;

        /// <summary>
        /// The static constructor runs before any member is used, so every Format overload sees the
        /// configured separator.
        /// </summary>
        static SqlTools()
        {
            nfi = new System.Globalization.NumberFormatInfo();
            nfi.NumberDecimalSeparator = ".";
        }

        /// <summary>
        /// Passing nfi as the format provider makes numeric arguments use '.', e.g. Format("{0}",
        /// 1.5) gives "1.5" whatever the thread culture is.
        /// </summary>
        public static string Format(string format, object arg0)
        {
            return string.Format(nfi, format, arg0);
        }

        public static string Format(string format, object arg0, object arg1)
        {
            return string.Format(nfi, format, arg0, arg1);
        }

        public static string Format(string format, object arg0, object arg1, object arg2)
        {
            return string.Format(nfi, format, arg0, arg1, arg2);
        }

        public static string Format(string format, params object[] args)
        {
            return string.Format(nfi, format, args);
        }

        /// <summary>
        /// Resolves the database format from the connection, then delegates to the overload below.
        /// </summary>
        public static string FormatDateTime(DateTime dt, DatabaseConnection db)
        {
            DatabaseFormat dbFormat = DatabaseFormatTools.DetermineDatabaseFormat(db);
            return FormatDateTime(dt, dbFormat);
        }

        public static string FormatDateTime(DateTime dt, DatabaseFormat dbFormat)
        {
            switch (dbFormat)
            {
                case DatabaseFormat.ACCESS:
                    // Access literals are wrapped in '#' and formatted with the invariant culture,
                    // so date and time separators do not follow the thread culture.
                    return string.Format("#{0}#", dt.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
                case DatabaseFormat.SQLITEV3:
                    // SQLite gets a quoted text literal that also carries milliseconds.
                    return string.Format(CultureInfo.InvariantCulture, "'{0:yyyy-MM-dd HH:mm:ss.fff}'", dt);
                default:
                    throw new ArgumentOutOfRangeException(string.Format("Unknown database format: {0}", dbFormat));
            }
        }

        public static string CreateSelectStatement(string[] columns, string table, string condition, string orderClause)
        {
            StringBuilder sb = new StringBuilder("SELECT ");
            // A null or empty column list selects all columns.
            if ((columns == null) || (columns.Length == 0))
            {
                sb.Append("* FROM ");
            }
            else
            {
                foreach (string col in columns)
                {
                    sb.Append(col + ", ");
                }
                // Drops the trailing ", " left by the loop, e.g. {"a", "b"} gives "SELECT a, b
                // FROM ".
                sb.Remove(sb.Length - 2, 2);
                sb.Append(" FROM ");
            }
            sb.Append(table);
            // A condition or order clause that is only whitespace is left out entirely.
            if (!string.IsNullOrWhiteSpace(condition))
            {
                sb.Append(" WHERE " + condition);
            }
            if (!string.IsNullOrWhiteSpace(orderClause))
            {
                sb.Append(" ORDER BY " + orderClause);
            }
            return sb.ToString();
        }

        public static string CreateSelectStatement(DataColumnCollection columns, string table, string condition, string orderClause)
        {
            string[] colList = new string[columns.Count];
            for (int i = 0; i < columns.Count; i++)
            {
                colList[i] = columns[i].ColumnName;
            }
            return CreateSelectStatement(colList, table, condition, orderClause);
        }

        public static string CreateInsertStatement(string[] columns, string table)
        {
            StringBuilder sb = new StringBuilder("INSERT INTO " + table + " (");
            foreach (string col in columns)
            {
                sb.Append(string.Format("[{0}], ", col));
            }
            sb.Remove(sb.Length - 2, 2);
            sb.Append(") VALUES (");
            foreach (string col in columns)
            {
                sb.Append(string.Format("@{0}, ", col));
            }
            sb.Remove(sb.Length - 2, 2);
            sb.Append(")");
            return sb.ToString();
        }

        public static string CreateInsertStatement(DataColumnCollection columns, string table)
        {
            StringBuilder sb = new StringBuilder(string.Format("INSERT INTO {0} (", table));
            foreach (DataColumn col in columns)
            {
                sb.Append(string.Format("[{0}], ", col.ColumnName));
            }
            sb.Remove(sb.Length - 2, 2);
            sb.Append(") VALUES (");
            foreach (DataColumn col in columns)
            {
                sb.Append(string.Format("@{0}, ", col.ColumnName));
            }
            sb.Remove(sb.Length - 2, 2);
            sb.Append(")");
            return sb.ToString();
        }

        public static DbCommand CreateInsertStatement(DatabaseConnection dbConnection, string[] columns, string table, DataRow dataRow)
        {
            // Values are paired by position, so columns[i] gets ItemArray[i]; a length mismatch
            // throws before any command is created.
            if (columns.Length != dataRow.ItemArray.Length)
            {
                throw new ArgumentException("Columns don't match in length for table " + table);
            }
            DbCommand dbCmd = dbConnection.CreateCommand(CreateInsertStatement(columns, table));
            for (int i = 0; i < dataRow.ItemArray.Length; i++)
            {
                dbCmd.Parameters.Add(dbConnection.CreateParameter("@" + columns[i], dataRow.ItemArray[i]));
            }
            return dbCmd;
        }

        public static DbCommand CreateInsertStatement(DatabaseConnection dbConnection, DataColumnCollection columns, string table, DataRow dataRow)
        {
            // Since DataRows can never change the number of columns after creation, the preferred form is
            // to use the number of columns from the DataRow itself instead of the columns in the schema.
            //
            // There's a change that the schema includes more columns than the DataRow itself - in which case
            // we would get an exception when accessing the nonexisting columns in the DataRow.
            DataColumnCollection workColumns = (columns.Count <= dataRow.Table.Columns.Count) ? columns : dataRow.Table.Columns;
            DbCommand dbCmd = dbConnection.CreateCommand(CreateInsertStatement(workColumns, table));
            for (int i = 0; i < workColumns.Count; i++)
            {
                string colName = workColumns[i].ColumnName;
                // The value is looked up by name in the row's own table, so workColumns may be in
                // any order; a name missing from that table gives index -1 and the array access
                // throws.
                dbCmd.Parameters.Add(dbConnection.CreateParameter("@" + colName, dataRow.ItemArray[dataRow.Table.Columns.IndexOf(colName)]));
            }
            return dbCmd;
        }

        public static string CreateUpdateStatement(string[] columns, string table, string keyColumn)
        {
            StringBuilder sb = new StringBuilder(string.Format("UPDATE {0} SET ", table));
            foreach (string col in columns)
            {
                sb.Append(string.Format("[{0}]=@{0}, ", col));
            }
            sb.Remove(sb.Length - 2, 2);
            sb.Append(string.Format(" WHERE {0}=@{0}", keyColumn));
            return sb.ToString();
        }

        public static string CreateUpdateStatement(DataColumnCollection columns, string table, string keyColumn)
        {
            string[] colList = new string[columns.Count];
            for (int i = 0; i < columns.Count; i++)
            {
                colList[i] = columns[i].ColumnName;
            }
            return CreateUpdateStatement(colList, table, keyColumn);
        }

        public static DbCommand CreateUpdateStatement(DatabaseConnection dbConnection, string[] columns, string table, string keyColumn, string keyValue, DataRow dataRow)
        {
            if (columns.Length != dataRow.ItemArray.Length)
            {
                throw new ArgumentException("Columns don't match in length for table " + table);
            }
            DbCommand dbCmd = dbConnection.CreateCommand(CreateUpdateStatement(columns, table, keyColumn));
            for (int i = 0; i < dataRow.ItemArray.Length; i++)
            {
                dbCmd.Parameters.Add(dbConnection.CreateParameter("@" + columns[i], dataRow.ItemArray[i]));
            }
            // The key parameter is added after all column parameters and always carries the value
            // as a string.
            dbCmd.Parameters.Add(dbConnection.CreateParameter("@" + keyColumn, keyValue));
            return dbCmd;
        }

        public static DbCommand CreateUpdateStatement(DatabaseConnection dbConnection, DataColumnCollection columns, string table, string keyColumn, string keyValue, DataRow dataRow)
        {
            // Since DataRows can never change the number of columns after creation, the preferred form is
            // to use the number of columns from the DataRow itself instead of the columns in the schema.
            //
            // There's a change that the schema includes more columns than the DataRow itself - in which case
            // we would get an exception when accessing the nonexisting columns in the DataRow.
            DataColumnCollection workColumns = (columns.Count <= dataRow.Table.Columns.Count) ? columns : dataRow.Table.Columns;
            DbCommand dbCmd = dbConnection.CreateCommand(CreateUpdateStatement(workColumns, table, keyColumn));
            for (int i = 0; i < workColumns.Count; i++)
            {
				string colName = workColumns[i].ColumnName;
				dbCmd.Parameters.Add(dbConnection.CreateParameter("@" + colName, dataRow.ItemArray[dataRow.Table.Columns.IndexOf(colName)]));
            }
            // As in the array overload, the key parameter comes last and fills the @key
            // placeholder in the WHERE clause.
            dbCmd.Parameters.Add(dbConnection.CreateParameter("@" + keyColumn, keyValue));
            return dbCmd;
        }

        /// <summary>
        /// Values are placed verbatim with no parameters, so a text key must arrive already quoted,
        /// e.g. "'abc'", while a number such as "5" can be passed as is.
        /// </summary>
        public static string CreateDeleteStatement(string table, string keyColumn, string keyValue)
        {
            return string.Format("DELETE FROM {0} WHERE {1} = {2};", table, keyColumn, keyValue);
        }

        /// <summary>
        /// Returns the table name of a single-table SELECT, or null when the query is empty,
        /// compound or has no usable FROM.
        /// </summary>
        internal static string ParseTableNameFromSelectQuery(string selectQuery)
        {
            // Following are not parsed:
            // JOIN
            // INTERSECT
            // UNION
            // EXCEPT

            if (string.IsNullOrWhiteSpace(selectQuery))
            {
                return null;
            }
            // This is a plain case-insensitive substring search, so any of these words appearing
            // anywhere in the query returns null.
            if ((selectQuery.IndexOf("JOIN", StringComparison.OrdinalIgnoreCase) != -1) ||
                (selectQuery.IndexOf("UNION", StringComparison.OrdinalIgnoreCase) != -1) ||
                (selectQuery.IndexOf("INTERSECT", StringComparison.OrdinalIgnoreCase) != -1) ||
                (selectQuery.IndexOf("EXCEPT", StringComparison.OrdinalIgnoreCase) != -1))
            {
                return null;
            }

            // The leading space means FROM must follow a space, and the first match found is used.
            string fromClause = " FROM";
            int fromIndex = selectQuery.IndexOf(fromClause, StringComparison.CurrentCultureIgnoreCase);
            if (fromIndex == -1)
            {
                //Not a valid/complete SELECT statement
                return null;
            }

            int startIndex = fromIndex + fromClause.Length;
            // Only spaces are skipped here, not tabs or line breaks.
            while (startIndex < selectQuery.Length && selectQuery[startIndex] == ' ')
            {
                startIndex++;
            }
            if (startIndex >= selectQuery.Length)
            {
                return null;
            }
            int endIndex = -1;
            // A quoted or bracketed name runs to the first closing ']', '"' or '\'', in any mix,
            // so it may contain spaces; an unquoted name ends at whitespace, ';' or a parenthesis.
            if (selectQuery[startIndex].IsIn('[', '"', '\''))
            {
                char[] delims = { ']', '"', '\'' };
                // Skips the opening character, e.g. "SELECT * FROM [My Table] WHERE x" yields "My
                // Table"; if no closing character follows, the name runs to the end of the query.
                startIndex++;
                endIndex = startIndex;
                while (endIndex < selectQuery.Length && !selectQuery[endIndex].IsIn(delims))
                {
                    endIndex++;
                }
            }
            else
            {
                // For example, "SELECT * FROM Orders;" and "SELECT * FROM Orders WHERE x" both
                // yield "Orders".
                char[] delims = {' ', ';', '\t', '\r', '\n', '(', ')'};
                endIndex = startIndex;
                while (endIndex < selectQuery.Length && !selectQuery[endIndex].IsIn(delims))
                {
                    endIndex++;
                }
            }

            // An empty name such as "[]" gives endIndex equal to startIndex and returns null.
            if (endIndex <= startIndex)
            {
                return null;
            }
            // Trim removes padding inside quotes, e.g. "[ T ]" yields "T".
            return selectQuery.Substring(startIndex, endIndex - startIndex).Trim();
        }
    }
}
