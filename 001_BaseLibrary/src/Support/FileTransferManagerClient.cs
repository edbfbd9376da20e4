/*
 * Locates a file transfer executable under the base component folder, reports whether it exists,
 * starts it, or starts it with an upload command line naming a file, a caller and a source. Each
 * start first checks the file and throws with a resource message when it is absent. Argument
 * values pass through EscapeArgument so they stay intact inside the quoted switches.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using BaseLibrary.Misc;

namespace BaseLibrary.Support
{
    /// <summary>
    /// Klasse zum Starten und Benutzen des FileTransferManagers.
    /// </summary>
    public class FileTransferManagerClient : IRemoteSupportTool
    {
        /// <summary>
        /// Überprüft, ob die Fernwartungssoftware auf diesem Gerät installiert ist.
        /// </summary>
        public bool IsSupportToolInstalled()
        {
            // Any exception while building or checking the path, such as invalid characters in the
            // base component path, counts as not installed.
            try
            {
                return File.Exists(GetFileTransferManagerExePath());
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Startet die Fernwartungssoftware. Wird diese nicht gefunden, wird eine Ausnahme geworfen.
        /// </summary>
        public void StartSupportTool()
        {
            string filetransferManager = GetFileTransferManagerExePath();

            if (!File.Exists(filetransferManager))
            {
                throw new Exception(SupportResource.COULD_NOT_FIND_FTM_EXE);
            }

            Process.Start(filetransferManager);
        }

        public void UploadFile(string filePath)
        {
            UploadFile(filePath, GetCallerName(), "");
        }

        public void UploadFile(string filePath, string source)
        {
            UploadFile(filePath, GetCallerName(), source);
        }
        
        public void UploadFile(string filePath, string callerName, string source)
        {
            string filetransferManager = GetFileTransferManagerExePath();

            if (!File.Exists(filetransferManager))
            {
                throw new Exception(SupportResource.COULD_NOT_FIND_FTM_EXE);
            }
            
            ProcessStartInfo processStartInfo = new ProcessStartInfo(
                filetransferManager, 
                string.Format("/upload=\"{0}\" /caller=\"{1}\" /source=\"{2}\"", EscapeArgument(filePath), EscapeArgument(callerName), EscapeArgument(source)));

            Process.Start(processStartInfo);
        }

        /// <summary>
        /// Escapes embedded quotes and, when the value ends in a backslash, adds one more so the
        /// closing quote of the switch is not read as escaped: C:\Temp\ becomes C:\Temp\\ and a"b
        /// becomes a\"b; null becomes an empty string.
        /// </summary>
        private static string EscapeArgument(string value)
        {
            string escaped = (value ?? string.Empty).Replace("\"", "\\\"");
            if (escaped.EndsWith("\\"))
            {
                escaped += "\\";
            }
            return escaped;
        }

        private string GetFileTransferManagerExePath()
        {
            return Path.Combine(Paths.BaseComponentPath, "Dateitransfer-Manager", "FTMClient.exe");
        }

        private string GetCallerName()
        {
            string callerName = string.Format("{0} {1}", ProgramInformation.ProgramDisplayName, ProgramInformation.ProgramVersionExtended);

            // The format always inserts a space, so this is true only when both name and version
            // are empty or whitespace; then the entry assembly's name is used, and if there is no
            // entry assembly the single space is returned.
            if (string.IsNullOrWhiteSpace(callerName))
            {
                Assembly entryAssembly = Assembly.GetEntryAssembly();

                if (null != entryAssembly)
                {
                    callerName = entryAssembly.GetName().Name;
                }
            }

            return callerName;
        }
    }
}
