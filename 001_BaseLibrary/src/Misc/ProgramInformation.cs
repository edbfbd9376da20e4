using System;
using Microsoft.Win32;

namespace BaseLibrary.Misc
{
    /// <summary>
    /// Process-wide static state. Values set here affect every caller, and
    /// ProgramInformationOverride changes them temporarily.
    /// </summary>
    public static class ProgramInformation
    {
        /// <summary>
        /// If <see cref="ProgramVersion"/> is set, this contains the user defined program version
        /// Otherwise, it will be null.
        /// </summary>
        internal static string userProgramVersion;

        /// <summary>
        /// Contains the user-set program display name
        /// </summary>
        internal static string programDisplayName;

        static ProgramInformation()
        {
            ProgramVersion = "";
            ProgramName = "";
            ProgramDisplayName = "";
        }

        public static string ProgramName { get; set; }


        public static string ProgramDisplayName
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(programDisplayName))
                {
                    return programDisplayName;
                }
                
                // Falls back to ProgramName while no display name has been set.
                return ProgramName;
            }

            set
            {
                programDisplayName = value;
            }
        }

        public static string ProgramVersion
        {
            get
            {
                // An explicitly set version always wins over the registry.
                if (!string.IsNullOrWhiteSpace(userProgramVersion))
                {
                    return userProgramVersion;
                }

                if (string.IsNullOrWhiteSpace(ProgramName))
                {
                    return "";
                }

                string subKeyPath;
                // A 32-bit process reads the 32-bit view directly, while a 64-bit process reads
                // the Wow6432Node path, so both find the same 32-bit registration.
                if (IntPtr.Size == 4)
                {
                    subKeyPath = @"Software\Cyviza\Cyviza {0}";
                }
                else
                {
                    subKeyPath = @"Software\Wow6432Node\Cyviza\Cyviza {0}";
                }
                subKeyPath = string.Format(subKeyPath, ProgramName);
                using (RegistryKey subKey = Registry.LocalMachine.OpenSubKey(subKeyPath, false))
                {
                    if (subKey == null)
                    {
                        // Reaching here means userProgramVersion is blank, so this returns that
                        // blank value rather than "".
                        return userProgramVersion;
                    }

                    string registryVersion = SafeCast.ToString(subKey.GetValue("Version"));
                    if (string.IsNullOrEmpty(registryVersion))
                    {
                        return userProgramVersion;
                    }

                    return registryVersion;
                }
            }

            set
            {
                userProgramVersion = value;
            }
        }

        /// <summary>
        /// Ignores userProgramVersion unless the key or the "VersionExtended" value is missing, and
        /// then falls back to ProgramVersion.
        /// </summary>
        public static string ProgramVersionExtended
        {
            get
            {
                if (string.IsNullOrWhiteSpace(ProgramName))
                {
                    return "";
                }

                string subKeyPath;
                if (IntPtr.Size == 4)
                {
                    subKeyPath = @"Software\Cyviza\Cyviza {0}";
                }
                else
                {
                    subKeyPath = @"Software\Wow6432Node\Cyviza\Cyviza {0}";
                }

                subKeyPath = string.Format(subKeyPath, ProgramName);
                using (RegistryKey subKey = Registry.LocalMachine.OpenSubKey(subKeyPath, false))
                {
                    if (subKey == null)
                    {
                        return ProgramVersion;
                    }

                    string registryVersionExt = SafeCast.ToString(subKey.GetValue("VersionExtended"));
                    if (string.IsNullOrEmpty(registryVersionExt))
                    {
                        return ProgramVersion;
                    }
                    
                    return registryVersionExt;
                }
            }
        }

        public static string ProgramInfo
        {
            get
            {
                return ProgramDisplayName;
            }
        }
    }

    /// <summary>
    /// This class allows to temporarily override <see cref="ProgramInformation"/> values inside a using(){...} block.
    /// Use like this:
    /// using (ProgramInformationOverride info = new ProgramInformationOverride("VZK", "Versorgungsleitungskataster"))
    /// {
    ///   // (Override is currently activated)
    ///   info.ProgramVersion = "13.5";
    ///   Assert.AreEqual("VZK", ProgramInformation.ProgramName);
    ///   Assert.AreEqual("Versorgungsleitungskataster", ProgramInformation.ProgramDisplayName);
    ///   Assert.AreEqual("13.5", ProgramInformation.ProgramVersion);
    /// } // (Override has been deactivated, original values restored)
    /// </summary>
    public class ProgramInformationOverride : IDisposable
    {
        /// <summary>
        /// Restored on Dispose. Overrides must be disposed in reverse order of creation, or an
        /// older value overwrites a newer one.
        /// </summary>
        private string oldProgramName;
        private string oldProgramDisplayName;
        private string oldProgramVersion;

        private bool disposed;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProgramInformationOverride"/> class.
        /// Changes the ProgramName alone.
        /// </summary>
        /// <param name="newProgramName">The new program name.</param>
        public ProgramInformationOverride(string newProgramName) : this(newProgramName, "", "") { }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProgramInformationOverride"/> class.
        /// Changes ProgramName and ProgramDisplayName.
        /// </summary>
        /// <param name="newProgramName">The new program name.</param>
        /// <param name="newProgramDisplayName">The new program display name.</param>
        public ProgramInformationOverride(string newProgramName, string newProgramDisplayName) : this(newProgramName, newProgramDisplayName, "") { }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProgramInformationOverride"/> class.
        /// Changes ProgramName, ProgramDisplayName and the ProgramVersion.
        /// </summary>
        /// <param name="newProgramName">The new program name.</param>
        /// <param name="newProgramDisplayName">The new program display name.</param>
        /// <param name="newProgramVersion">The new program version.</param>
        public ProgramInformationOverride(string newProgramName, string newProgramDisplayName, string newProgramVersion)
        {
            this.oldProgramName = ProgramInformation.ProgramName;
            // The set values are kept, not the effective ones, so a display name that falls back
            // to ProgramName and a version read from the registry are still unset after Dispose.
            this.oldProgramDisplayName = ProgramInformation.programDisplayName;
            this.oldProgramVersion = ProgramInformation.userProgramVersion;

            ProgramInformation.ProgramName = newProgramName;
            // Passing "" clears the display name, so it falls back to the new ProgramName.
            ProgramInformation.ProgramDisplayName = newProgramDisplayName;
            ProgramInformation.ProgramVersion = newProgramVersion;
        }

        private void RestoreValues()
        {
            ProgramInformation.ProgramName = this.oldProgramName;
            ProgramInformation.ProgramDisplayName = this.oldProgramDisplayName;
            ProgramInformation.ProgramVersion = this.oldProgramVersion;
        }

        public void Dispose()
        {
            // Repeated Dispose calls restore only once, so a later override is not overwritten
            // again.
            if (disposed)
            {
                return;
            }

            GC.SuppressFinalize(this);

            RestoreValues();

            disposed = true;
        }

    }
}
