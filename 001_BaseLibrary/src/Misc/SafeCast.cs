/*
 * Converts loosely typed values, such as values read from the registry, into concrete types,
 * treating null and DBNull as a request for the default. The numeric converters accept only the
 * types IsNumeric recognizes and return the default for anything else, whereas ToString throws for
 * any non-string. The one-argument overloads pass zero, false, an empty string or
 * DateTime.MinValue as the default.
 */
using System;
using BaseLibrary.Extensions;

namespace BaseLibrary.Misc
{
    public static class SafeCast
    {
        public static string ToString(object o)
        {
            return ToString(o, String.Empty);
        }

        public static string ToString(object o, string defaultValue)
        {
            if (o == null || o is DBNull)
                return defaultValue;

            if (o is string)
                return (string)o;

            // Unlike the numeric converters, any non-string, such as a boxed int 5, throws instead
            // of returning the default.
            throw new InvalidCastException(String.Format("Cannot cast object of type {0} to string", o.GetType().FullName));
        }

        public static short ToShort(object o)
        {
            return ToShort(o, 0);
        }

        public static short ToShort(object o, short defaultValue)
        {
            if (o == null || o is DBNull)
                return defaultValue;

            Type oType = o.GetType();
            if (IsNumeric(oType))
            {
                // Convert.ToInt16 rounds floating values to the nearest integer, halves to even,
                // and throws OverflowException when out of range, as for 40000.
                return Convert.ToInt16(o);
            }

            // Strings are not parsed, so "5" yields the default, as do types outside the numeric
            // list such as byte or char.
            return defaultValue;
        }

        public static int ToInt(object o)
        {
            return ToInt(o, 0);
        }

        public static int ToInt(object o, int defaultValue)
        {
            if (o == null || o is DBNull)
                return defaultValue;

            Type oType = o.GetType();
            if (IsNumeric(oType))
            {
                // Rounding goes to even, so 2.5 gives 2 and 3.5 gives 4; a long above int.MaxValue
                // throws OverflowException.
                return Convert.ToInt32(o);
            }

            return defaultValue;
        }

        public static long ToLong(object o)
        {
            return ToLong(o, 0);
        }

        public static long ToLong(object o, long defaultValue)
        {
            if (o == null || o is DBNull)
                return defaultValue;

            Type oType = o.GetType();
            if (IsNumeric(oType))
            {
                // A UInt64 above long.MaxValue, or a double or decimal out of range, throws
                // OverflowException.
                return Convert.ToInt64(o);
            }

            return defaultValue;
        }

        public static float ToFloat(object o)
        {
            return ToFloat(o, 0);
        }

        public static float ToFloat(object o, float defaultValue)
        {
            if (o == null || o is DBNull)
                return defaultValue;

            Type oType = o.GetType();
            if (IsNumeric(oType))
            {
                return Convert.ToSingle(o);
            }

            return defaultValue;
        }

        public static double ToDouble(object o)
        {
            return ToDouble(o, 0);
        }

        public static double ToDouble(object o, double defaultValue)
        {
            if (o == null || o is DBNull)
                return defaultValue;

            Type oType = o.GetType();
            if (IsNumeric(oType))
            {
                return Convert.ToDouble(o);
            }

            return defaultValue;
        }

        public static bool ToBool(object o)
        {
            return ToBool(o, false);
        }

        public static bool ToBool(object o, bool defaultValue)
        {
            if (o == null || o is DBNull)
                return defaultValue;

            if (o is bool)
            {
                // Only a boxed bool counts; 1 or "true" give the default.
                return (bool)o;
            }

            return defaultValue;
        }

        public static DateTime ToDateTime(object o)
        {
            return ToDateTime(o, DateTime.MinValue);
        }

        public static DateTime ToDateTime(object o, DateTime defaultValue)
        {

            if (o == null || o is DBNull)
                return defaultValue;

            if (o is DateTime)
            {
                // Only a boxed DateTime counts; a date string gives the default.
                return (DateTime)o;
            }

            return defaultValue;
        }

        public static bool IsIntegral(Type t)
        {
            if (t == null || t == typeof(DBNull))
                return false;

            // Byte, SByte and Char are not in this list, so they count as neither integral nor
            // numeric.
            if (t.IsIn(typeof(Int16), typeof(UInt16), typeof(Int32), typeof(UInt32), typeof(Int64), typeof(UInt64)))
                return true;

            return false;
        }

        public static bool IsFloatingPoint(Type t)
        {
            if (t == null || t == typeof(DBNull))
                return false;

            if (t.IsIn(typeof(float), typeof(double), typeof(decimal)))
                return true;

            return false;
        }

        /// <summary>
        /// Numeric means one of the six integer types above, or float, double or decimal.
        /// </summary>
        public static bool IsNumeric(Type t)
        {
            if (t == null || t == typeof(DBNull))
                return false;

            return IsIntegral(t) || IsFloatingPoint(t);
        }
    }
}
