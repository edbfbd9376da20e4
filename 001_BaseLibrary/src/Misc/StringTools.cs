/*
 * Static string helpers that collapse repeated characters and whitespace, skip leading characters,
 * increment a trailing number in a name and compare two strings position by position. Each method
 * works on its own and returns a new string or a number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace BaseLibrary.Misc
{
    public static class StringTools
    {
        /// <summary>
        /// Eliminates unnecessary occurrences of the specified character.
        /// </summary>
        /// <param name="str">The string to be reduced.</param>
        /// <param name="ch">The character to be reduced to one occurrence per run,</param>
        /// <returns>The reduced string.</returns>
        public static string Reduce(string str, char ch)
        {
            if (str == null)
                throw new ArgumentNullException("str");

            // Every following copy of each ch found is removed one at a time, then the search
            // resumes after it, so with '-' the string "a--b---c" becomes "a-b-c". The Length - 1
            // check keeps str[pos + 1] in range when ch ends the string.
            int pos = 0;
            while ((pos = str.IndexOf(ch, pos)) != -1)
            {
                while (pos != str.Length - 1 && str[pos + 1] == ch)
                    str = str.Remove(pos, 1);
                ++pos;
            }
            return str;
        }

        /// <summary>
        /// Collapses runs of any repeated character, so "aabbba" becomes "aba"; unlike the overload
        /// above, a null input returns an empty string instead of throwing.
        /// </summary>
        public static string Reduce(string str)
        {
            if (string.IsNullOrEmpty(str))
                return "";

            string newStr = "";
            char curChar = str[0];
            newStr += curChar;

            for (int i = 1; i < str.Length; ++i)
            {
                if (str[i] != curChar)
                {
                    newStr += str[i];
                    curChar = str[i];
                }
            }

            return newStr;
        }

        public static string ReduceWhitespaces(string str)
        {
            if (str == null)
                throw new ArgumentNullException("str");

            // Any run of spaces, tabs or line breaks becomes a single space, and the ends are not
            // trimmed, so "  a\t\tb" gives " a b".
            var regex = new System.Text.RegularExpressions.Regex(@"\s+");
            var result = regex.Replace(str, " ");

            return result;
        }

        public static string DropWhile(string str, Func<char, bool> p, int startIndex)
        {
            if (str == null)
                throw new ArgumentNullException("str");

            if (p == null)
                throw new ArgumentNullException("p");

            // A start index out of range, which covers every start on an empty string, returns the
            // input unchanged.
            if (startIndex < 0 || startIndex >= str.Length)
                return str;

            int index = startIndex;
            for (; index < str.Length; ++index)
            {
                if (!p(str[index]))
                    break;
            }

            // Characters before startIndex are dropped as well, so "ab  cd" with a whitespace test
            // and start 2 gives "cd".
            return str.Substring(index);
        }

        public static string GetNextAvailableName(string name)
        {
            // The number must begin with 1-9 and end the string. "Item9" gives "Item10", "A05"
            // matches only "5" and gives "A06", and "Item" or "Item0" give null.
            var regex = new System.Text.RegularExpressions.Regex(@"(?<number>[1-9]\d*)$");
            var match = regex.Match(name);
            if (!match.Success)
                return null;

            // int.Parse throws OverflowException when the trailing number is larger than
            // int.MaxValue.
            int number = int.Parse(match.Result("${number}"));
            ++number;
            var ret = regex.Replace(name, number.ToString());

            return ret;
        }

        public static int NumberEqualChars(string lhs, string rhs)
        {
            if (lhs == null || rhs == null)
                return 0;

            int count = 0;
            // Counts the length of the common prefix, so "abcX" and "abcY" give 3.
            for (int max = Math.Min(lhs.Length, rhs.Length); count < max; ++count)
            {
                if (lhs[count] != rhs[count])
                {
                    break;
                }
            }

            return count;
        }

        public static double Similarity(string lhs, string rhs)
        {
            if (lhs == null || rhs == null)
                return 0.0;

            int min = Math.Min(lhs.Length, rhs.Length);
            int max = Math.Max(lhs.Length, rhs.Length);
            int equalCount = 0;
            for (int i = 0; i < min; ++i)
            {
                if (lhs[i] == rhs[i])
                {
                    ++equalCount;
                }
            }

            // The percentage of matching positions relative to the longer string: "abcd" against
            // "abXd" gives 75 and "abc" against "abcdef" gives 50. Two empty strings give 0.0 / 0,
            // which is NaN.
            return 100.0 * equalCount / max;
        }
    }
}
