/*
 * Abstract writer whose Write stores recent-file entries somewhere persistent.
 */
namespace BaseLibrary.RecentFiles
{
    public abstract class RecentFileDataWriter
    {
        public abstract void Write();
    }
}
