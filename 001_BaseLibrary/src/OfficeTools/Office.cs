/*
 * GetOfficeProgramPath looks up the program's executable name and opens its App Paths key under
 * HKLM. It reads the key's default value and returns the path only if that file exists;
 * IsOfficeAppPresent just tests that result.
 */
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;

namespace BaseLibrary.OfficeTools
{
    /// <summary>
    /// Finds installed Office programs through the paths Windows records under "App Paths".
    /// </summary>
    public static class Office
    {
        private const string AppPathsKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\";

        /// <summary>
        /// A program value missing from this table makes the indexer below throw
        /// KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<OfficePrograms, string> ExeNames = new Dictionary<OfficePrograms, string>
        {
            { OfficePrograms.Access, "MSACCESS.EXE" },
            { OfficePrograms.Excel, "EXCEL.EXE" },
            { OfficePrograms.Outlook, "OUTLOOK.EXE" },
            { OfficePrograms.PowerPoint, "POWERPNT.EXE" },
            { OfficePrograms.Word, "WINWORD.EXE" },
            { OfficePrograms.FrontPage, "FRONTPG.EXE" }
        };

        public static bool IsOfficeAppPresent(OfficePrograms program)
        {
            return !string.IsNullOrWhiteSpace(GetOfficeProgramPath(program));
        }

        /// <summary>
        /// The program's executable path, or "" when it is not installed.
        /// </summary>
        public static string GetOfficeProgramPath(OfficePrograms program)
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(AppPathsKey + ExeNames[program]))
            {
                // A missing subkey gives a null key, and a non-string default value gives null
                // through the "as" cast.
                string path = key?.GetValue("") as string;
                return !string.IsNullOrWhiteSpace(path) && File.Exists(path) ? path : "";
            }
        }
    }
}
