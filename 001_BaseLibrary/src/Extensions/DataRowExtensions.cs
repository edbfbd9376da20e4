/*
 * Reads a DataRow column as a typed value, returning a caller-supplied or default value when the
 * cell holds DBNull; the by-name overloads also accept a few narrowing database types.
 */
using System;
using System.Data;
using System.Diagnostics;
using BaseLibrary.Misc;

namespace BaseLibrary.Extensions
{
    public static class DataRowExtensions
    {
        public static T SafeTo<T>(this DataRow dataRow, int columnIndex)
        {
            return SafeTo<T>(dataRow, columnIndex, default(T));
        }

        /// <summary>
        /// Only a plain unbox is tried here, so the boxed type must match T exactly (or T's
        /// nullable form), or InvalidCastException reaches the caller.
        /// </summary>
        public static T SafeTo<T>(this DataRow dataRow, int columnIndex, T defaultValue)
        {
            object dbObj = dataRow[columnIndex];
            if (dbObj == DBNull.Value)
            {
                return defaultValue;
            }
            return (T)dbObj;
        }

        public static T SafeTo<T>(this DataRow dataRow, string columnName)
        {
            return SafeTo<T>(dataRow, columnName, default(T));
        }

        public static T SafeTo<T>(this DataRow dataRow, string columnName, T defaultValue)
        {
            object dbObj = dataRow[columnName];
            if (dbObj == DBNull.Value)
            {
                return defaultValue;
            }
            //Try without conversion
            try
            {
                // Unboxing needs the exact boxed type, so a boxed double never unboxes to float;
                // the catch below handles the two allowed narrowings.
                return (T)dbObj;
            }
            catch (InvalidCastException e)
            {
                if (typeof(T) == typeof(float) && dbObj.GetType() == typeof(double))
                {
                    Debug.WriteLine($"Trying to cast double to float, allowed with possible precision-loss. Database table: {dataRow.Table.TableName}, column: {columnName}, double value: {dbObj}");
                    dbObj = (float)(double)dbObj;
                    return (T)dbObj;
                }
                if (typeof(T) == typeof(int) && dbObj.GetType() == typeof(long))
                {
                    Debug.WriteLine($"Trying to cast long to int, allowed with possible precision-loss. Database table: {dataRow.Table.TableName}, column: {columnName}, long value: {dbObj}");
                    // Outside a checked context, a long of 5000000000 becomes 705032704 here.
                    dbObj = (int)(long)dbObj;
                    return (T)dbObj;
                }
                // Any other type pair rethrows the original exception with its stack intact.
                throw;
            }
        }
    }
}
