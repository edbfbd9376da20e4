namespace BaseLibrary.CommandLineInterface
{
    /// <summary>
    /// specifies how the class <see cref="CommandLineArgument"/> is going to parse
    /// the command-line arguments.
    /// </summary>
    public enum CommandLineArgumentType
    {
        /// <summary>
        /// Assume that parameters cannot occure alone in the commandline.
        /// </summary>
        Option,

        /// <summary>
        /// Assume that symbols cannot occure with a parameter in the commandline.
        /// </summary>
        Symbol,
    };
}
