/*
 * Tests whether a value equals any item in a params list, using default equality or a supplied
 * comparer; a null list returns false instead of throwing.
 */
using System.Collections.Generic;
using System.Linq;

namespace BaseLibrary.Extensions
{
    public static class ExtensionMethods
    {
        public static bool IsIn<T>(this T source, params T[] list)
        {
            if (null == list)
            {
                return false;
            }
            return list.Contains(source);
        }

        public static bool IsIn<T>(this T source, IEqualityComparer<T> comparer, params T[] list)
        {
            if (null == list)
            {
                return false;
            }
            return list.Contains(source, comparer);
        }
    }
}
