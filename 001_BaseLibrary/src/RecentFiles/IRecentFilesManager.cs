/*
 * Single-method contract that gives implementers a project path to use.
 */
namespace BaseLibrary.RecentFiles
{
    public interface IRecentFilesManager
    {
        void UseRecentFilesManager(string projectPath);
    }
}
