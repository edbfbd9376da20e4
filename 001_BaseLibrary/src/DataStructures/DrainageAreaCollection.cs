using System;
using System.Collections.Generic;
using System.Linq;

namespace BaseLibrary.DataStructures
{
    /// <summary>
    /// Wraps a string array containing one or more drainage area names.
    /// </summary>
    public class DrainageAreaCollection
    {
        /// <summary>
        /// The separator joins names into one stored string; a name that itself contains it would
        /// split into two on the next parse.
        /// </summary>
        private const string Separator = "@@@";

        #region Member variables

        private string[] drainageAreaNames;

        #endregion

        /// <summary>
        /// Initializes a new instance with the given drainage area string. The drainage area
        /// string contains all drainage areas of interest which are separated using the
        /// proprietary string separator in BaseLibrary.DataStructures.DrainageAreaCollection.
        /// </summary>
        /// <param name="drainageAreaStr">Drainage area string to be stored.</param>
        /// <exception cref="ArgumentException">Drainage area string is null or consists of white-spaces only.</exception>
        public DrainageAreaCollection(string drainageAreaStr)
        {
            if (string.IsNullOrWhiteSpace(drainageAreaStr))
            {
                throw new ArgumentException("Drainage area string may not be null or empty", "drainageAreaStr");
            }

            // Empty pieces are dropped, so "A@@@@@@B" gives two names. A string of only separators
            // gives zero names.
            drainageAreaNames = drainageAreaStr.Split(new[] { Separator }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// Initializes a new instance with the given list of drainage areas each of
        /// which shall represent a key for the entry in drainage area table.
        /// </summary>
        /// <param name="drainageAreas">List of drainage areas to be stored.</param>
        /// <exception cref="ArgumentException">Drainage area list is null or does not contain any strings.</exception>
        public DrainageAreaCollection(IEnumerable<string> drainageAreas)
        {
            // Names that are null or whitespace are dropped, but the other names are kept exactly
            // as given, without trimming.
            Func<string, bool> filter = name => !string.IsNullOrWhiteSpace(name);
            // Any is evaluated before Where, so a lazy sequence is enumerated twice.
            if (null == drainageAreas || !drainageAreas.Any(filter))
                throw new ArgumentException("Drainage area sequence may not be null or empty", "drainageAreas");

            drainageAreaNames = drainageAreas.Where(filter).ToArray();
        }

        /// <summary>
        /// Returns a copy of the string containing all stored drainage areas.
        /// </summary>
        /// <returns>Copy of drainage area string.</returns>
        public string[] GetNames()
        {
            var copy = new string[drainageAreaNames.Length];
            Array.Copy(drainageAreaNames, copy, copy.Length);
            return copy;
        }

        /// <summary>
        /// Returns the number of drainage areas contained by the collection.
        /// </summary>
        /// <returns></returns>
        public int NumDrainageAreas()
        {
            return drainageAreaNames.Length;
        }

        /// <summary>
        /// Checks whether or not the given name is contained within the list of
        /// drainage areas.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public bool Contains(string name)
        {
            // The comparison ignores case and uses the current culture, so results can differ
            // between locales.
            return drainageAreaNames.Contains(name, StringComparer.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// Returns whether or not the collection represents the special global
        /// drainage area.
        /// </summary>
        public bool IsGlobalDrainageArea()
        {
            // This is true only when the collection holds exactly one name equal to the resource
            // value.
            return drainageAreaNames.Length == 1 && drainageAreaNames[0].Equals(TextResource.GLOBAL_DRAINAGE_AREA, StringComparison.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// Produces the drainage area string based upon the drainage area names
        /// belonging to this instance.
        /// </summary>
        /// <returns></returns>
        public string GetDrainageAreaString()
        {
            return string.Join(Separator, drainageAreaNames);
        }

        public string GetValueListForSQL()
        {
            // Single quotes are doubled so each name forms a valid SQL string literal. For O'Hara,
            // A this gives 'O''Hara', 'A'.
            return string.Join(", ", drainageAreaNames.Select(da => $"'{da.Replace("'", "''")}'"));
        }

        public override string ToString()
        {
            return string.Join(" / ", drainageAreaNames);
        }
    }
}
