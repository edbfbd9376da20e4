/*
 * Lists files under a folder tree while skipping hidden and system subfolders, and copies a folder
 * tree with all its files into another folder.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace BaseLibrary.IO
{
    public static class DirectoryTools
    {
        public static IEnumerable<string> GetFiles(string basePath, string pattern)
        {
            // Files of the current folder come first; subfolders are searched only when
            // enumeration reaches them, and a skipped subfolder's contents are skipped too.
            // basePath itself is not checked.
            return Directory.GetFiles(basePath, pattern)
                .Concat(
                    Directory.GetDirectories(basePath)
                        .Where(IsDirectoryAccessible)
                        .SelectMany(subDir => GetFiles(subDir, pattern)));
        }

        public static bool IsDirectoryAccessible(string dir)
        {
            var dirInfo = new DirectoryInfo(dir);
            var attributes = dirInfo.Attributes;
            if ((attributes & FileAttributes.System) == FileAttributes.System ||
                (attributes & FileAttributes.Hidden) == FileAttributes.Hidden)
            {
                return false;
            }

            return true;
        }

        internal static void CopyDirectoryRecursive(string sourceDir, string targetDir)
        {
            if (!Directory.Exists(targetDir))
            {
                Directory.CreateDirectory(targetDir);
            }
            foreach (string directory in Directory.GetDirectories(sourceDir, "*", SearchOption.AllDirectories))
            {
                // Strips the source path and its separator, e.g. C:\src\a\b under C:\src becomes
                // a\b, so sourceDir must be given without a trailing separator.
                string newDir = directory.Substring(sourceDir.Length + 1);
                string targetSubDir = Path.Combine(targetDir, newDir);
                if (!Directory.Exists(targetSubDir))
                {
                    Directory.CreateDirectory(targetSubDir);
                }
            }
            // Folders are created first, so every target folder exists here, empty ones included;
            // existing files are overwritten.
            foreach (string file in Directory.GetFiles(sourceDir, "*", SearchOption.AllDirectories))
            {
                string newFile = file.Substring(sourceDir.Length + 1);
                string targetFile = Path.Combine(targetDir, newFile);
                File.Copy(file, targetFile, true);
            }
        }
    }
}
