/*
 * Finds where a named program is installed and which version it has, using the 32-bit view of the
 * machine-wide registry. The constructor turns the given name into the key name: it strips the
 * directory and extension, then maps four short names to the longer names used for installation.
 * Each lookup method opens the same key read-only and returns null when the key is missing.
 */
using System;
using System.IO;
using Microsoft.Win32;

namespace BaseLibrary.Misc
{
    public class CyvizaProgramInfo
    {
        private readonly string programName;

        public CyvizaProgramInfo(string cyvizaProgramName)
        {
            // Strips directory and extension, then surrounding whitespace, so "Foo.exe" becomes
            // "Foo".
            cyvizaProgramName = Path.GetFileNameWithoutExtension(cyvizaProgramName).Trim();

            // Changes the program name into the one which is also taken for the install path
            if (cyvizaProgramName.Equals("Kaplot", StringComparison.CurrentCultureIgnoreCase))
            {
                // Matching ignores case, so any casing of a short name maps to the same key name.
                programName = "Kanalplot";
            }
            else if (cyvizaProgramName.Equals("Crossplot", StringComparison.CurrentCultureIgnoreCase))
            {
                programName = "Croplot";
            }
            else if (cyvizaProgramName.Equals("Fluplot", StringComparison.CurrentCultureIgnoreCase))
            {
                programName = "Flussplot";
            }
            else if (cyvizaProgramName.Equals("Hykas2D", StringComparison.CurrentCultureIgnoreCase))
            {
                programName = "Hykas-2D";
            }
            else
            {
                // Any other name is used as it is after trimming, so "Foo" stays "Foo".
                programName = cyvizaProgramName;
            }
        }

        public bool IsInstalled()
        {
            // True only when both registry values needed to build the executable path are present
            // and not blank.
            return !String.IsNullOrWhiteSpace(GetExecutablePath());
        }

        public string GetInstallationDirectory()
        {
            // Path.GetDirectoryName returns null for a null path, so this also returns null when
            // the program is not registered.
            return Path.GetDirectoryName(GetExecutablePath());
        }

        public string GetExecutablePath()
        {
            // Registry32 selects the 32-bit view, so on 64-bit Windows the key is read from the
            // WOW6432Node branch.
            using (RegistryKey view = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
            {
                using (RegistryKey regKey = view.OpenSubKey(string.Format(@"Software\Cyviza\Cyviza {0}", programName), false))
                {
                    if (regKey == null)
                        return null;

                    // A missing value gives null; a value stored with a non-string kind makes the
                    // cast throw InvalidCastException.
                    string installationDir = (string)regKey.GetValue("Programm");
                    string exeName = (string)regKey.GetValue("ExeName");

                    if (String.IsNullOrWhiteSpace(installationDir) || String.IsNullOrWhiteSpace(exeName))
                        return null;

                    // An installation directory "Prog" and exe name "run.exe" give "Prog\run.exe".
                    return Path.Combine(installationDir, exeName);
                }
            }
        }

        public string GetVersion()
        {
            using (RegistryKey view = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
            {
                using (RegistryKey regKey = view.OpenSubKey(string.Format(@"Software\Cyviza\Cyviza {0}", programName), false))
                {
                    if (regKey == null)
                        return null;

                    // Returns null when the value is missing; unlike GetExecutablePath, a blank
                    // value is returned as it is.
                    string version = (string)regKey.GetValue("Version");

                    return version;
                }
            }
        }

        public string GetVersionExtended()
        {
            using (RegistryKey view = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
            {
                using (RegistryKey regKey = view.OpenSubKey(string.Format(@"Software\Cyviza\Cyviza {0}", programName), false))
                {
                    if (regKey == null)
                        return null;

                    string version = (string)regKey.GetValue("VersionExtended");

                    return version;
                }
            }
        }

    }
}
