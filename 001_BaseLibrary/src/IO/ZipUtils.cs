/*
 * Builds zip archives from a list of files and folders, or from a folder's contents, first with
 * System.IO.Compression and, if that throws, with the PowerShell Compress-Archive command. An
 * existing target file is deleted before either attempt. Folders are added recursively under their
 * own name, and files that cannot be read are left out silently.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using BaseLibrary.Misc;

namespace BaseLibrary.IO
{
    internal class ZipUtils
    {
        /// <summary>
        /// Zips the specified files and folders into the zip file at the given target path
        /// </summary>
        public void ZipFiles(IEnumerable<string> paths, string targetZipPath)
        {
            // Blank, missing and duplicate paths are dropped first; when nothing is left, no
            // archive is created and any existing target stays.
            List<string> validPaths = ValidatePaths(paths);
            if (validPaths.Count == 0)
            {
                return;
            }
            try
            {
                CreateZipViaZipArchive(validPaths, targetZipPath, string.Empty);
            }
            catch (Exception ex)
            {
                // The fallback deletes the target again, so whatever the first attempt wrote is
                // replaced.
                CreateZipViaPowerShell(validPaths, targetZipPath);
            }
        }

        /// <summary>
        /// Zips the contents of the given folder into the zip file at the given target path
        /// </summary>
        public void ZipDirectory(string directory, string targetZipPath)
        {
            try
            {
                List<string> pathsToAdd = new List<string>();
                // Adding the children rather than the folder itself puts them at the archive root,
                // with no entry for the folder's own name.
                pathsToAdd.AddRange(Directory.EnumerateDirectories(directory));
                pathsToAdd.AddRange(Directory.EnumerateFiles(directory));
                CreateZipViaZipArchive(pathsToAdd, targetZipPath, "");
            }
            catch (Exception ex)
            {
                // The wildcard takes the folder's children, as above.
                CreateZipViaPowerShell(new string[] { Path.Combine(directory, "*") }, targetZipPath);
            }
        }

        private void CreateZipViaZipArchive(IEnumerable<string> paths, string targetZipPath, string zipRootDirName)
        {
            // ZipArchiveMode.Create opens the target with CreateNew, which would fail on an
            // existing file.
            if (File.Exists(targetZipPath))
            {
                File.Delete(targetZipPath);
            }
            using (ZipArchive zip = ZipFile.Open(targetZipPath, ZipArchiveMode.Create))
            {
                foreach (string path in paths)
                {
                    // A path that is neither a folder nor a file is skipped.
                    if (Directory.Exists(path))
                    {
                        AddDirectoryToZipArchive(zip, path, zipRootDirName);
                    }
                    else if (File.Exists(path))
                    {
                        AddFileToZipArchive(zip, path, Path.Combine(zipRootDirName, Path.GetFileName(path)));
                    }
                }
            }
        }

        private void AddDirectoryToZipArchive(ZipArchive zip, string directory, string zipRootDirName)
        {
            var info = new DirectoryInfo(directory);
            // The folder's own name becomes the top entry folder, e.g. C:\data\proj holding
            // src\a.txt gives the entry proj\src\a.txt.
            string currentRootDirName = info.Name;

            AddDirectoryToZipArchiveRec(zip, directory, "", Path.Combine(zipRootDirName, currentRootDirName));
        }

        private void AddDirectoryToZipArchiveRec(ZipArchive zip, string rootDirectory, string subDirectory, string zipRootDirName)
        {
            string currentDir = Path.Combine(rootDirectory, subDirectory);

            foreach (string file in Directory.EnumerateFiles(currentDir))
            {
                string fileName = Path.GetFileName(file);
                // subDirectory is relative to rootDirectory and empty at the first level, so
                // first-level files land directly under zipRootDirName.
                string entryName = Path.Combine(zipRootDirName, Path.Combine(subDirectory, fileName));
                AddFileToZipArchive(zip, file, entryName);
            }
            foreach (string directory in Directory.EnumerateDirectories(currentDir))
            {
                // Turns the full path back into one relative to the root, e.g.
                // C:\data\proj\src\lib becomes src\lib, which the next level joins to both the
                // disk path and the entry name.
                string subDir = directory.Substring(rootDirectory.Length).TrimStart(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
                AddDirectoryToZipArchiveRec(zip, rootDirectory, subDir, zipRootDirName);
            }
        }

        private void AddFileToZipArchive(ZipArchive zip, string filePath, string entryName)
        {
            // Any failure to add the file is swallowed, so one unreadable file does not stop the
            // rest of the archive.
            try
            {
                var entry = zip.CreateEntry(entryName);
                using (FileStream addedFileStream = OpenFileStream(filePath))
                using (Stream entryStream = entry.Open())
                {
                    addedFileStream.CopyTo(entryStream);
                }
            }
            catch
            {
                //Do nothing
            }
        }

        private FileStream OpenFileStream(string filePath)
        {
            try
            {
                // FileShare states what other handles may do, so ReadWrite allows reading a file
                // that another process has open for writing; if that open fails, a second try
                // allows only readers.
                return new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            }
            catch (IOException e)
            {
                return new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read);
            }
        }

        private void CreateZipViaPowerShell(IEnumerable<string> filePaths, string targetZipPath)
        {
            try
            {
                if (File.Exists(targetZipPath))
                {
                    File.Delete(targetZipPath);
                }
                // Each path is single-quoted, with embedded quotes doubled as PowerShell requires,
                // e.g. O'Brien becomes 'O''Brien'. Square brackets are escaped with a backtick, so
                // -Path does not take them as a wildcard range; a trailing * still matches.
                string filePathsSt = string.Join(",", filePaths.Select(fp => string.Format("'{0}'", fp.Replace("'", "''").Replace("[", "`[").Replace("]", "`]"))));
                // -Force makes Compress-Archive overwrite the destination.
                string command = string.Format("Compress-Archive -Path {0} -Force -DestinationPath '{1}'", filePathsSt, targetZipPath.Replace("'", "''"));
                Powershell pwsh = new Powershell();
                pwsh.RunCommand(command);
            }
            catch (Exception e)
            {
                // Each $ in the format becomes a line break once the message is built, each input
                // path is listed on its own tab-indented line, and the original exception is kept
                // as the inner one.
                throw new Exception(string.Format(
                    "BaseLibrary.ProjectZipper.CreateZipViaPowerShell failed!" +
                    "$Input file paths:" +
                    "${0}" +
                    "$Target zip path:" +
                    "$\t{1}" +
                    "$$Exception message:" +
                    "${2}", string.Join(Environment.NewLine, filePaths.Select(fp => "\t" + fp)), targetZipPath, e.Message, e.StackTrace).Replace("$", Environment.NewLine), e);
            }
        }

        private List<string> ValidatePaths(IEnumerable<string> paths)
        {
            List<string> validPaths = new List<string>();
            foreach (var path in paths)
            {
                if (string.IsNullOrWhiteSpace(path))
                {
                    continue;
                }
                if (!File.Exists(path) && !Directory.Exists(path))
                {
                    continue;
                }
                // Duplicates compare case-insensitively, so of C:\A and c:\a only the first is
                // kept.
                if (validPaths.Contains(path, StringComparer.CurrentCultureIgnoreCase))
                {
                    continue;
                }
                validPaths.Add(path);
            }
            return validPaths;
        }
    }
}
