using Microsoft.Win32;
using System;
using System.Collections.Generic;

namespace BaseLibrary.RecentFiles
{
    public class RecentFilesRegistryWriter : RecentFileDataWriter
    {
        private string registryPath;
        private string[] registryKeys;
        private IList<string> recentFiles;

        public RecentFilesRegistryWriter(string path, string[] recentFileKeys, IList<string> values)
        {
            this.registryPath = path;
            this.registryKeys = recentFileKeys;
            this.recentFiles = values;
        }

        public override void Write()
        {
            // Only as many entries as there are both key names and files are written. With 5 keys
            // and 3 files, the first 3 are written and the values of keys 4 and 5 are removed.
            int length = Math.Min(registryKeys.Length, recentFiles.Count);
            using (RegistryKey hkcu = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry32))
            {
                // Opened without creating, so the key must already exist, for example as created
                // by the reader.
                using (RegistryKey key = hkcu.OpenSubKey(registryPath, true))
                {
                    for (int i = 0; i < length; i++)
                    {
                        key.SetValue(registryKeys[i], recentFiles[i], RegistryValueKind.String);
                    }
                    for (int i = length; i < registryKeys.Length; i++)
                    {
                        key.DeleteValue(registryKeys[i], false);
                    }
                }
            }
        }
    }
}
