/*
 * Reads recent-file paths from named values under a key in the current user's 32-bit registry
 * view. Values are read in the order of the given names, and by default a path is kept only if its
 * file still exists.
 */
using Microsoft.Win32;
using System.IO;

namespace BaseLibrary.RecentFiles
{
    public class RecentFilesRegistryReader : RecentFileDataReader
    {
        private readonly string registryPath;
        private readonly string[] registryKeys;
        private readonly bool skipNonExistingItems;

        /// <summary>
        /// Defaults to dropping entries whose files are missing.
        /// </summary>
        public RecentFilesRegistryReader(string path, string[] recentFileKeys)
            : this(path, recentFileKeys, true)
        {
        }

        public RecentFilesRegistryReader(string path, string[] recentFileKeys, bool skipNonExistingItems)
        {
            this.registryPath = path;
            this.registryKeys = recentFileKeys;
            this.skipNonExistingItems = skipNonExistingItems;
        }

        /// <summary>
        /// Entries are appended to elements, which is not cleared first. If the key does not exist
        /// it is created and nothing is read.
        /// </summary>
        public override void Read()
        {
            using (RegistryKey hkcu = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry32))
            {
                using (RegistryKey key = hkcu.OpenSubKey(registryPath, true))
                {
                    if (key == null)
                    {
                        hkcu.CreateSubKey(registryPath)?.Close();
                    }
                    else
                    {
                        foreach (string registryKey in registryKeys)
                        {
                            // Absent values are skipped, so a gap in the names shortens the list
                            // rather than leaving an empty entry.
                            object value = key.GetValue(registryKey);
                            if (value != null)
                            {
                                string recentItem = value.ToString();
                                if (!skipNonExistingItems || File.Exists(recentItem))
                                {
                                    elements.Add(recentItem);
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
