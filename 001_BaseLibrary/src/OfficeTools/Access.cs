using System.Diagnostics;

namespace BaseLibrary.OfficeTools
{
    public static class Access
    {
        /// <summary>
        /// Starts the installed Access program with the database; null when Access is missing.
        /// </summary>
        public static Process OpenDatabaseByProgPath(string dbPath)
        {
            string accessPath = Office.GetOfficeProgramPath(OfficePrograms.Access);
            if (string.IsNullOrWhiteSpace(accessPath))
            {
                return null;
            }

            Process process = Process.Start(new ProcessStartInfo(accessPath, $"\"{dbPath}\""));
            process.EnableRaisingEvents = true;
            return process;
        }
    }
}
