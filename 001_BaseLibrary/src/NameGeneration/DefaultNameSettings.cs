/*
 * Holds a name pattern: prefix, a zero-padded number advanced by an interval from a start value,
 * and postfix.
 */
namespace BaseLibrary.NameGeneration
{
    public class DefaultNameSettings
    {
        public string PrefixText { get; set; }

        public int StartValue { get; set; }

        public int Interval { get; set; }

        public int NumDigits { get; set; }

        public string PostfixText { get; set; }

        /// <summary>
        /// Prefix and postfix stay null; on a column with no matching names, the first number is
        /// formatted as 001.
        /// </summary>
        public DefaultNameSettings()
        {
            this.StartValue = 1;
            this.Interval = 1;
            this.NumDigits = 3;
        }
    }
}
