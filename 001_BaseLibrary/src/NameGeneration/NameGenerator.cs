using BaseLibrary.Extensions;
using BaseLibrary.ProjectClasses;
using System;
using System.Data.Common;
using System.Data.SQLite;
using System.Text.RegularExpressions;

namespace BaseLibrary.NameGeneration
{
    /// <summary>
    /// Produces sequential names such as prefix + zero-padded number + postfix. It continues after
    /// the highest matching number already stored in the given table column.
    /// </summary>
    public abstract class NameGenerator
    {
        readonly Project project;
        readonly string table;
        readonly string col;

        DefaultNameSettings defaultNameSettings;

        int currentMaxNumber;

        /// <summary>
        /// Implement to supply the default values for this generator
        /// </summary>
        /// <returns>Default naming settings for this</returns>
        protected abstract DefaultNameSettings GetDefaultNameSettings();

        /// <summary>
        /// Initializes a new instance of the <see cref="NameGenerator"/> class.
        /// </summary>
        /// <param name="project">The project this generator works on</param>
        /// <param name="table">The table we need to query for the next number</param>
        /// <param name="col">The column we need to query for the next number</param>
        protected NameGenerator(Project project, string table, string col)
        {
            this.project = project;
            this.table = table;
            this.col = col;

            // Placeholder only; the real start is loaded lazily on the first GetNextName call.
            this.currentMaxNumber = int.MinValue;
        }

        /// <summary>
        /// Gets the next name for this
        /// </summary>
        /// <returns>The next name</returns>
        public string GetNextName()
        {
            // Settings and the database maximum are read once. Later calls only count up in
            // memory, so rows added by others after the first call are not seen.
            if (this.defaultNameSettings == null)
            {
                this.defaultNameSettings = GetDefaultNameSettings();
                this.currentMaxNumber = GetMaxNumber(this.table, this.col);
            }

            // Example: prefix "P", StartValue 1, Interval 1, NumDigits 3 on an empty table: max
            // starts at 0, so the first name is "P001" and the next is "P002".
            this.currentMaxNumber += this.defaultNameSettings.Interval;

            // The "000" custom format pads to at least NumDigits digits. Larger numbers are not
            // cut off, so 1000 is printed in full.
            var format = new string('0', this.defaultNameSettings.NumDigits);

            return string.Format("{0}{1:" + format + "}{2}", this.defaultNameSettings.PrefixText, this.currentMaxNumber, this.defaultNameSettings.PostfixText);
        }

        /// <summary>
        /// Gets the highest number used in the specified column
        /// </summary>
        /// <param name="table">The name of the table</param>
        /// <param name="column">The name of the column</param>
        /// <returns>The highest number used in the specified column (or the start value minus the interval if there is no entry)</returns>
        protected int GetMaxNumber(string table, string column)
        {
            // StartValue minus Interval, so that the first increment lands exactly on StartValue
            // when nothing matches.
            var max = this.defaultNameSettings.StartValue - this.defaultNameSettings.Interval;

            var keepStart = !string.IsNullOrEmpty(this.defaultNameSettings.PrefixText);
            var keepEnd = !string.IsNullOrEmpty(this.defaultNameSettings.PostfixText);

            var partialSql = "";

            // The LIKE filter only narrows the rows read. The regex below decides the match,
            // including the exact digit count.
            if (keepStart || keepEnd)
            {
                if (keepStart && keepEnd)
                {
                    partialSql = string.Format("{0}%{1}", this.defaultNameSettings.PrefixText, this.defaultNameSettings.PostfixText);
                }
                else if (keepStart)
                {
                    partialSql = string.Format("{0}%", this.defaultNameSettings.PrefixText);
                }
                else if (keepEnd)
                {
                    partialSql = string.Format("%{0}", this.defaultNameSettings.PostfixText);
                }
            }

            // Quotes in the pattern are doubled for the SQL literal. Table and column names are
            // inserted as given.
            var sql = string.IsNullOrWhiteSpace(partialSql)
                ? string.Format("SELECT {0} FROM {1};", column, table)
                : string.Format("SELECT {0} FROM {1} WHERE {0} LIKE '{2}'", column, table, partialSql.Replace("'", "''"));

            var numRegexGroup = "";

            for (var i = 0; i < this.defaultNameSettings.NumDigits; i++)
            {
                numRegexGroup += "[0-9]";
            }

            // Requires at least NumDigits digits between the escaped prefix and postfix, ignoring
            // case. With "P" and 3 digits, "P012" and "P1000" match but "P12" does not.
            var regex = new Regex(string.Format("^{0}(?<number>{1}[0-9]*){2}$", Regex.Escape(this.defaultNameSettings.PrefixText ?? ""), numRegexGroup, Regex.Escape(this.defaultNameSettings.PostfixText ?? "")), RegexOptions.IgnoreCase);

            using (DbDataReader reader = this.project.ProjectDb.ExecuteReader(sql))
            {
                while (reader.Read())
                {
                    string name = reader.SafeToString(column);
                    Match match = regex.Match(name);

                    if (match.Success)
                    {
                        int n = max;

                        // If parsing fails, n becomes 0 rather than keeping max.
                        int.TryParse(match.Result("${number}"), out n);

                        if (n > max)
                        {
                            max = n;
                        }
                    }
                }
            }

            return max;
        }
    }
}
