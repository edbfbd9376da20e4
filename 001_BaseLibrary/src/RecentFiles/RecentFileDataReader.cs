/*
 * Base for sources of recent-file paths: Read fills the shared elements list, and GetRecentFiles
 * returns a read-only view of it.
 */
using System.Collections.Generic;

namespace BaseLibrary.RecentFiles
{
    public abstract class RecentFileDataReader
    {
        protected readonly List<string> elements;

        protected RecentFileDataReader()
        {
            elements = new List<string>();
        }

        public abstract void Read();

        public virtual IList<string> GetRecentFiles()
        {
            // The view reflects later changes to elements, so it shows whatever Read has added.
            return elements.AsReadOnly();
        }
    }
}
