/*
 * Reads typed column values from a DbDataReader, turning a database NULL into a default value
 * instead of an exception. Each type has overloads by field name or by index, with or without an
 * explicit default. The name overloads resolve the ordinal through GetOrdinal and forward to the
 * index overload. The short index overloads forward with a fixed default: empty string, 0, false
 * or DateTime.MinValue. The final index overload checks for NULL and otherwise calls the reader's
 * matching typed getter, with no conversion of its own.
 */
using System.Data.Common;
using System.Data.SQLite;

namespace BaseLibrary.Extensions
{
    public static class DbDataReaderExtensions
    {
        public static string SafeToString(this DbDataReader reader, string fieldName)
        {
            // Each call resolves the name again through GetOrdinal; the int overloads skip that
            // lookup.
            return reader.SafeToString(GetOrdinal(reader, fieldName));
        }

        public static string SafeToString(this DbDataReader reader, string fieldName, string defaultValue)
        {
            return reader.SafeToString(GetOrdinal(reader, fieldName), defaultValue);
        }

        public static string SafeToString(this DbDataReader reader, int index)
        {
            return reader.SafeToString(index, "");
        }

        /// <summary>
        /// This overload calls the reader's own IsDBNull, so an out-of-range index is reported by
        /// the provider, not by the formatted message in the private IsDBNull.
        /// </summary>
        public static string SafeToString(this DbDataReader reader, int index, string defaultValue)
        {
            if (reader.IsDBNull(index))
                return defaultValue;
            return reader.GetString(index);
        }

        public static byte SafeToByte(this DbDataReader reader, string fieldName)
        {
            return reader.SafeToByte(GetOrdinal(reader, fieldName));
        }

        public static byte SafeToByte(this DbDataReader reader, string fieldName, byte defaultValue)
        {
            return reader.SafeToByte(GetOrdinal(reader, fieldName), defaultValue);
        }

        public static byte SafeToByte(this DbDataReader reader, int index)
        {
            // The literal 0 converts implicitly to byte here, and likewise to short, long, float
            // and double below, so each type's no-default overload returns zero for NULL.
            return reader.SafeToByte(index, 0);
        }

        public static byte SafeToByte(this DbDataReader reader, int index, byte defaultValue)
        {
            if (IsDBNull(reader, index))
                return defaultValue;
            return reader.GetByte(index);
        }

        public static short SafeToShort(this DbDataReader reader, string fieldName)
        {
            return reader.SafeToShort(GetOrdinal(reader, fieldName));
        }

        public static short SafeToShort(this DbDataReader reader, string fieldName, short defaultValue)
        {
            return reader.SafeToShort(GetOrdinal(reader, fieldName), defaultValue);
        }

        public static short SafeToShort(this DbDataReader reader, int index)
        {
            return reader.SafeToShort(index, 0);
        }

        public static short SafeToShort(this DbDataReader reader, int index, short defaultValue)
        {
            if (IsDBNull(reader, index))
                return defaultValue;
            return reader.GetInt16(index);
        }

        public static int SafeToInt(this DbDataReader reader, string fieldName)
        {
            return reader.SafeToInt(GetOrdinal(reader, fieldName));
        }

        public static int SafeToInt(this DbDataReader reader, string fieldName, int defaultValue)
        {
            return reader.SafeToInt(GetOrdinal(reader, fieldName), defaultValue);
        }

        public static int SafeToInt(this DbDataReader reader, int index)
        {
            return reader.SafeToInt(index, 0);
        }

        public static int SafeToInt(this DbDataReader reader, int index, int defaultValue)
        {
            if (IsDBNull(reader, index))
                return defaultValue;
            return reader.GetInt32(index);
        }

        public static long SafeToLong(this DbDataReader reader, string fieldName)
        {
            return reader.SafeToLong(GetOrdinal(reader, fieldName));
        }

        public static long SafeToLong(this DbDataReader reader, string fieldName, long defaultValue)
        {
            return reader.SafeToLong(GetOrdinal(reader, fieldName), defaultValue);
        }

        public static long SafeToLong(this DbDataReader reader, int index)
        {
            return reader.SafeToLong(index, 0);
        }

        public static long SafeToLong(this DbDataReader reader, int index, long defaultValue)
        {
            if (IsDBNull(reader, index))
                return defaultValue;
            return reader.GetInt64(index);
        }

        public static float SafeToFloat(this DbDataReader reader, string fieldName)
        {
            return reader.SafeToFloat(GetOrdinal(reader, fieldName));
        }

        public static float SafeToFloat(this DbDataReader reader, string fieldName, float defaultValue)
        {
            return reader.SafeToFloat(GetOrdinal(reader, fieldName), defaultValue);
        }

        public static float SafeToFloat(this DbDataReader reader, int index)
        {
            return reader.SafeToFloat(index, 0);
        }

        public static float SafeToFloat(this DbDataReader reader, int index, float defaultValue)
        {
            if (IsDBNull(reader, index))
                return defaultValue;
            // SQLite stores REAL values as 8-byte floating point, so for a SQLiteDataReader the
            // value is read as a double and narrowed to float, which can lose precision. Other
            // readers use GetFloat directly.
            if (reader is SQLiteDataReader)
                return (float) reader.GetDouble(index);
            return reader.GetFloat(index);
        }

        public static double SafeToDouble(this DbDataReader reader, string fieldName)
        {
            return reader.SafeToDouble(GetOrdinal(reader, fieldName));
        }

        public static double SafeToDouble(this DbDataReader reader, string fieldName, double defaultValue)
        {
            return reader.SafeToDouble(GetOrdinal(reader, fieldName), defaultValue);
        }

        public static double SafeToDouble(this DbDataReader reader, int index)
        {
            return reader.SafeToDouble(index, 0);
        }

        public static double SafeToDouble(this DbDataReader reader, int index, double defaultValue)
        {
            if (IsDBNull(reader, index))
                return defaultValue;
            return reader.GetDouble(index);
        }

        public static bool SafeToBool(this DbDataReader reader, string fieldName)
        {
            return reader.SafeToBool(GetOrdinal(reader, fieldName));
        }

        public static bool SafeToBool(this DbDataReader reader, string fieldName, bool defaultValue)
        {
            return reader.SafeToBool(GetOrdinal(reader, fieldName), defaultValue);
        }

        public static bool SafeToBool(this DbDataReader reader, int index)
        {
            return reader.SafeToBool(index, false);
        }

        public static bool SafeToBool(this DbDataReader reader, int index, bool defaultValue)
        {
            if (IsDBNull(reader, index))
                return defaultValue;
            // GetBoolean is called as is; how a stored integer or text maps to bool is up to the
            // provider.
            return reader.GetBoolean(index);
        }


        public static System.DateTime SafeToDateTime(this DbDataReader reader, string fieldName)
        {
            return reader.SafeToDateTime(GetOrdinal(reader, fieldName));
        }

        public static System.DateTime SafeToDateTime(this DbDataReader reader, string fieldName, System.DateTime defaultValue)
        {
            return reader.SafeToDateTime(GetOrdinal(reader, fieldName), defaultValue);
        }

        public static System.DateTime SafeToDateTime(this DbDataReader reader, int index)
        {
            // With no default given, a missing date comes back as DateTime.MinValue.
            return reader.SafeToDateTime(index, System.DateTime.MinValue);
        }

        public static System.DateTime SafeToDateTime(this DbDataReader reader, int index, System.DateTime defaultValue)
        {
            if (IsDBNull(reader, index))
                return defaultValue;
            return reader.GetDateTime(index);
        }


        /// <summary>
        /// For object only the overloads with an explicit default exist. The value comes back boxed
        /// from GetValue, with whatever CLR type the provider chooses.
        /// </summary>
        public static object SafeToObject(this DbDataReader reader, string fieldName, object defaultValue)
        {
            return reader.SafeToObject(GetOrdinal(reader, fieldName), defaultValue);
        }

        public static object SafeToObject(this DbDataReader reader, int index, object defaultValue)
        {
            if (IsDBNull(reader, index))
                return defaultValue;
            return reader.GetValue(index);
        }

        /// <summary>
        /// Checks for -1 in case a provider reports an unknown name that way, then throws
        /// IndexOutOfRangeException with the resource message. A provider that throws on its own
        /// lets its exception pass through unchanged.
        /// </summary>
        private static int GetOrdinal(DbDataReader reader, string fieldName)
        {
            var ordinal = reader.GetOrdinal(fieldName);
            if (ordinal != -1)
                return ordinal;
            throw new System.IndexOutOfRangeException(string.Format(ExtensionsResource.DB_DATA_READER_INVALID_FIELD_NAME, fieldName));
        }

        /// <summary>
        /// Checks the index against FieldCount before asking about NULL, so every getter that uses
        /// this helper fails with the same formatted IndexOutOfRangeException for a bad index.
        /// </summary>
        private static bool IsDBNull(DbDataReader reader, int index)
        {
            if (index >= 0 && index < reader.FieldCount)
                return reader.IsDBNull(index);
            throw new System.IndexOutOfRangeException(string.Format(ExtensionsResource.DB_DATA_READER_INVALID_INDEX, index));
        }
    }
}
