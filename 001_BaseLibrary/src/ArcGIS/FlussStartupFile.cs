/*
 * Creates or deletes a startup file named "fluss_arcgis_startup" inside the base class's default
 * startup file directory. Both methods resolve that one path through GetStartupFileTargetPath.
 */
namespace BaseLibrary.ArcGIS
{
    public class FlussStartupFile : StartupFile
    {
        public void Create(FlussStartupFileValues startupFileValues)
        {
            Create(startupFileValues, this.GetStartupFileTargetPath());
        }

        public void Delete()
        {
            Delete(this.GetStartupFileTargetPath());
        }

        protected override string GetStartupFileTargetPath()
        {
            return System.IO.Path.Combine(this.GetDefaultStartupFileDirectory(), "fluss_arcgis_startup");
        }
    }
}
