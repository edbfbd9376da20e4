namespace BaseLibrary.ArcGIS
{
    /// <summary>
    /// Common values written into a startup file; derived types add program-specific entries.
    /// </summary>
    public abstract class StartupFileValues
    {
        /** The path to the project database. */
        public string ProjectDatabase { get; set; }
    }
}
