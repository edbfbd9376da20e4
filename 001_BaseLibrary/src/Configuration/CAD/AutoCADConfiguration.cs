/*
 * Reads and writes two semicolon-separated path lists in the current user's registry for one
 * product version and one profile. The first is the `ACAD` value under the profile's `General`
 * key, and the second is the `TRUSTEDPATHS` value under its `Variables` key. The version object
 * supplies a release number, product id and language id, which are formatted into every key path
 * together with the profile name fixed at construction. The read methods return an empty list when
 * the key or value is missing. The write methods join the non-blank entries and replace the whole
 * value in an existing key. Two static helpers list the profile subkeys and read the default value
 * of the `Profiles` key, and the one-argument constructor uses the latter to choose its profile.
 */
using System;
using System.Linq;
using System.Text;

using Microsoft.Win32;
using System.Collections.Generic;

namespace BaseLibrary.Configuration.CAD
{
    /// <summary>
    ///     This class is a specialization of CADConfiguration for AutoCAD.
    /// </summary>
    public class AutoCADConfiguration : CADConfiguration
    {
        /// <summary>
        /// Supplies the three parts of every key path: the release number after `R`, and the
        /// product and language ids joined by a colon after `ACAD-`.
        /// </summary>
        private readonly AutoCADVersionInfo acadVersionInfo;
        /// <summary>
        /// Name of the subkey under `Profiles` that all four read and write methods address; it
        /// never changes after construction.
        /// </summary>
        private readonly string profile;


        public AutoCADConfiguration(AutoCADVersionInfo acadVersionInfo)
        {
            this.acadVersionInfo = acadVersionInfo;
            // The profile is looked up once, here, so a later change to the registry default does
            // not affect this object. If the `Profiles` key is absent this is null, and
            // `String.Format` then inserts empty text for it.
            this.profile = GetCurrentActiveProfile(this.acadVersionInfo);
        }

        public AutoCADConfiguration(AutoCADVersionInfo acadVersionInfo, string profile)
        {
            this.acadVersionInfo = acadVersionInfo;
            this.profile = profile;
        }

        protected override List<string> ReadSupportFilesPaths()
        {
            var key = @"Software\Autodesk\AutoCAD\R{0}\ACAD-{1}:{2}\Profiles\{3}\General";
            key = String.Format(key, acadVersionInfo.GetReleaseNumber(), acadVersionInfo.GetProductId(),
                acadVersionInfo.GetLanguageId(), profile);
            
            // `OpenSubKey` returns null for a missing key, which is turned into an empty list
            // instead of an exception.
            using (var regKey = Registry.CurrentUser.OpenSubKey(key))
            {
                if (regKey == null)
                {
                    return new List<string>();
                }

                var searchPaths = (string)regKey.GetValue("ACAD");
                // A missing value counts as empty text. `RemoveEmptyEntries` drops gaps, so
                // "C:\a;;C:\b;" yields ["C:\a", "C:\b"]; entries are not trimmed.
                return (searchPaths ?? String.Empty).Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            }
        }

        protected override void WriteSupportFilesPaths(List<String> paths)
        {
            var sb = new StringBuilder("");
            foreach (var path in paths)
            {
                // Entries that are blank after trimming are skipped, but kept entries are written
                // untrimmed, each followed by ';'. So ["C:\a", " ", "C:\b"] becomes "C:\a;C:\b;",
                // which the read side splits back into two entries. Entries must be non-null,
                // because `Trim` is called on each one.
                if (!String.IsNullOrEmpty(path.Trim()))
                {
                    sb.Append(path);
                    sb.Append(';');
                }
            }
            var key = @"Software\Autodesk\AutoCAD\R{0}\ACAD-{1}:{2}\Profiles\{3}\General";
            key = String.Format(key, acadVersionInfo.GetReleaseNumber(), acadVersionInfo.GetProductId(),
                acadVersionInfo.GetLanguageId(), profile);
            // Opened with write access; `OpenSubKey` does not create keys, so the profile's
            // `General` key has to exist already.
            using (var regKey = Registry.CurrentUser.OpenSubKey(key, true))
            {
                // Overwrites the whole value, so an empty or all-blank list stores empty text.
                regKey.SetValue("ACAD", sb.ToString());
            }
        }

        /// <summary>
        ///     Obtains the trusted paths registered for this AutoCAD profile.
        /// </summary>
        /// <returns>An array of paths.</returns>
        protected override List<String> ReadTrustedPaths()
        {
            var key = @"Software\Autodesk\AutoCAD\R{0}\ACAD-{1}:{2}\Profiles\{3}\Variables";
            key = String.Format(key, acadVersionInfo.GetReleaseNumber(), acadVersionInfo.GetProductId(),
                acadVersionInfo.GetLanguageId(), profile);
            using (var regKey = Registry.CurrentUser.OpenSubKey(key, false))
            {
                if (regKey == null)
                {
                    return new List<string>();
                }

                var trustedPaths = (string)regKey.GetValue("TRUSTEDPATHS");
                // Both a missing value and an empty string give an empty list.
                if (!String.IsNullOrEmpty(trustedPaths) && trustedPaths.Length > 0)
                {
                    return trustedPaths.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries).ToList();
                }
                return new List<string>();
            }
        }

        protected override void WriteTrustedPaths(List<String> paths)
        {
            var sb = new StringBuilder("");
            foreach (var path in paths)
            {
                if (!String.IsNullOrEmpty(path.Trim()))
                {
                    sb.Append(path);
                    sb.Append(';');
                }
            }
            var key = @"Software\Autodesk\AutoCAD\R{0}\ACAD-{1}:{2}\Profiles\{3}\Variables";
            key = String.Format(key, acadVersionInfo.GetReleaseNumber(), acadVersionInfo.GetProductId(),
                acadVersionInfo.GetLanguageId(), profile);
            using (var regKey = Registry.CurrentUser.OpenSubKey(key, true))
            {
                // Stored explicitly as a plain string value, matching what the read method casts
                // to `string`.
                regKey.SetValue("TRUSTEDPATHS", sb.ToString(), RegistryValueKind.String);
            }
        }

        /// <summary>
        ///     Gets all available profiles.
        /// </summary>
        /// <param name="acadVersionInfo">acadVersionInfo</param>
        /// <returns>A collection of profile names.</returns>
        public static IEnumerable<String> GetAllProfiles(AutoCADVersionInfo acadVersionInfo)
        {
            var profiles = new List<String>();
            using (var regKey = Registry.CurrentUser.OpenSubKey(
                String.Format(@"Software\Autodesk\AutoCAD\R{0}\ACAD-{1}:{2}\Profiles",
                acadVersionInfo.GetReleaseNumber(), acadVersionInfo.GetProductId(),
                acadVersionInfo.GetLanguageId())))
            {
                if (regKey != null)
                {
                    // Each subkey of `Profiles` is one profile name, listed in the order the
                    // registry returns them; a missing key leaves the list empty.
                    profiles.AddRange(regKey.GetSubKeyNames());
                }
            }
            return profiles;
        }

        /// <summary>
        ///     Gets the current active profile.
        /// </summary>
        /// <param name="acadVersionInfo">acadVersionInfo</param>
        /// <returns>The current active profile name.</returns>
        public static String GetCurrentActiveProfile(AutoCADVersionInfo acadVersionInfo)
        {
            using (var regKey = Registry.CurrentUser.OpenSubKey(
                String.Format(@"Software\Autodesk\AutoCAD\R{0}\ACAD-{1}:{2}\Profiles",
                acadVersionInfo.GetReleaseNumber(), acadVersionInfo.GetProductId(),
                acadVersionInfo.GetLanguageId())))
            {
                if (regKey == null)
                {
                    return null;
                }
                // The empty name reads the key's default (unnamed) value. `GetValue` returns null
                // when that value is not set.
                return (string)regKey.GetValue("");
            }
        }
    }
}
