namespace BaseLibrary.Controls
{
    /// <summary>
    /// Provides number class options for validating
    /// input in a TextBoxNumericRev.
    /// </summary>
    public enum NumberClass
    {
        /// <summary>
        /// All characters are valid input.
        /// </summary>
        All = 0,

        /// <summary>
        /// Only integers are valid input.
        /// </summary>
        IntegersOnly = 1
    }
}
