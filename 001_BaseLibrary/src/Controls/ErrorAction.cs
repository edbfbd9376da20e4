namespace BaseLibrary.Controls
{
    /// <summary>
    /// Provides options for how to deal with an invalid value
    /// in a TextBoxNumericRev.
    /// </summary>
    public enum ErrorAction
    {
        /// <summary>
        /// No action.
        /// </summary>
        None = 0,

        /// <summary>
        /// Colorize the value.
        /// </summary>
        Colorize = 1,

        /// <summary>
        /// Flash the value.
        /// </summary>
        Flash = 2
    }
}
