namespace BaseLibrary.Controls
{
    /// <summary>
    /// Provides number range options for validating
    /// input in a TextBoxNumericRev.
    /// </summary>
    public enum NumberRange
    {
        /// <summary>
        /// All values are valid input.
        /// </summary>
        All = 0,

        /// <summary>
        /// Only positive values are valid input.
        /// </summary>
        PositiveOnly = 1,

        /// <summary>
        /// Only negative values are valid input.
        /// </summary>
        NegativeOnly = 2,

        /// <summary>
        /// Only values in a custom range are valid input.
        /// </summary>
        CustomRange = 3
    }
}
