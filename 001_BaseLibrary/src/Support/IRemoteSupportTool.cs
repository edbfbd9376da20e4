/*
 * Contract that pairs an installed check with a method that starts the support tool.
 */
namespace BaseLibrary.Support
{
    public interface IRemoteSupportTool
    {
        bool IsSupportToolInstalled();

        void StartSupportTool();
    }
}
