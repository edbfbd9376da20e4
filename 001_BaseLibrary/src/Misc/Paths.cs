using Microsoft.Win32;
using System;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace BaseLibrary.Misc
{
    public static class Paths
    {
        /// <summary>
        /// The path to the application data folder of the currently running program
        /// </summary>
        public static string ApplicationDataPath
        {
            get
            {
                // If there is no program name found, we can't do anything
                if (string.IsNullOrWhiteSpace(ProgramInformation.ProgramName))
                {
                    throw new Exception("Cannot build ApplicationDataPath since ProgramInformation.ProgramName is null or empty!");
                }

                // Result ends with a separator, such as %APPDATA%\Cyviza\<ProgramName>\. The
                // folder is created on every access if it is missing.
                string applicationDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), CompanyInformation.CompanyName, ProgramInformation.ProgramName) + Path.DirectorySeparatorChar;

                if (!Directory.Exists(applicationDataPath))
                {
                    Directory.CreateDirectory(applicationDataPath);
                }

                return applicationDataPath;
            }
        }

        /// <summary>
        /// Returns the absolute form settings directory path for this program
        /// </summary>
        public static string FormSettingsPath
        {
            get
            {
                // Depends on ApplicationDataPath, so it throws the same way when ProgramName is
                // empty.
                string path = Path.Combine(ApplicationDataPath, "FormSettings") + Path.DirectorySeparatorChar;
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }

                return path;
            }
        }

        /// <summary>
        /// The absolute installation directory path of the currently running program
        /// </summary>
        public static string ProgramBasePath
        {
            get
            {
                // In debug mode, falls back to a fixed development folder when no valid
                // installation directory is registered.
                if (LibrarySettings.DebugMode)
                {
                    // If there is no program name found, we can't do anything
                    if (string.IsNullOrWhiteSpace(ProgramInformation.ProgramName))
                    {
                        throw new Exception("Cannot build ProgramBasePath since ProgramInformation.ProgramName is null or empty!");
                    }

                    CyvizaProgramInfo programInfo = new CyvizaProgramInfo(ProgramInformation.ProgramName);
                    string installDir = programInfo.GetInstallationDirectory();
                    if (string.IsNullOrWhiteSpace(installDir) || !Directory.Exists(installDir))
                    {
                        return Path.Combine(@"D:\cyviza\", ProgramInformation.ProgramName);
                    }

                    return installDir;
                }
                else
                {
                    // If the host application is a CAD or GIS application, use the program's installation directory.
                    if (Regex.IsMatch(Application.ExecutablePath, @"(acad|bricscad|ArcGISPro)\.exe$", RegexOptions.IgnoreCase))
                    {
                        // If there is no program name found, we can't do anything
                        if (string.IsNullOrWhiteSpace(ProgramInformation.ProgramName))
                        {
                            throw new Exception("Cannot build ProgramBasePath since ProgramInformation.ProgramName is null or empty!");
                        }

                        CyvizaProgramInfo programInfo = new CyvizaProgramInfo(ProgramInformation.ProgramName);
                        string installDir = programInfo.GetInstallationDirectory();
                        if (string.IsNullOrWhiteSpace(installDir) || !Directory.Exists(installDir))
                        {
                            throw new Exception($"Cannot build ProgramBasePath since the installation directory of '{ProgramInformation.ProgramName}' could not be determined!");
                        }
                        return installDir;
                    }
                    else
                    {
                        // A standalone program uses the folder of its own executable.
                        return Path.GetDirectoryName(Application.ExecutablePath);
                    }
                }
            }
        }

        /// <summary>
        /// The absolute installation directory path of the base components
        /// </summary>
        internal static string BaseComponentPath
        {
            get
            {
                // Reads the 32-bit view of HKLM. A missing key or an empty "Programm" value throws
                // instead of returning null.
                using (RegistryKey key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
                {
                    using (RegistryKey cyvizaBaseKey = key.OpenSubKey(@"SOFTWARE\Cyviza\Cyviza Basiskomponenten", false))
                    {
                        if (cyvizaBaseKey == null)
                        {
                            throw new Exception(TextResource.COULD_NOT_FIND_BASE_COMPONENT_DIR);
                        }

                        string value = (string)cyvizaBaseKey.GetValue("Programm");
                        if (string.IsNullOrWhiteSpace(value))
                        {
                            throw new Exception(TextResource.COULD_NOT_FIND_BASE_COMPONENT_DIR);
                        }

                        return value;
                    }
                }
            }
        }
    }
}
