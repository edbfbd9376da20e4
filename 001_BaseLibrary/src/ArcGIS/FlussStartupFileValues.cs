/*
 * Empty concrete subclass, so the abstract StartupFileValues can be instantiated for Create.
 */
namespace BaseLibrary.ArcGIS
{
    public class FlussStartupFileValues : StartupFileValues
    {
    }
}
