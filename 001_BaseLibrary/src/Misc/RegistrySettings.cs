/*
 * Keeps program settings in a property bag that is filled from registry keys and written back to
 * them. It also keeps the user's LCID and two global paths stored under a fixed key in the current
 * user hive. The constructor reads the global paths at once. Read copies named values from a key
 * into the shared bag, and Write stores the global paths and then every bag entry under one key.
 * Because every Read fills the same bag, entries read from different paths all end up under the
 * path given to Write.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.Win32;
using System.IO;
using BaseLibrary.DataStructures;
using BaseLibrary.Hardlock;

namespace BaseLibrary.Misc
{
    public class RegistrySettings
    { 
        /// <summary>
        /// Holds every value that has been read or set, keyed by value name; this class never
        /// removes entries.
        /// </summary>
        private PropertyBag propertyBag;

        public int LCID
        {
            get
            {
                // In debug mode, and whenever the lookup fails, the fixed value 1031 is returned.
                if (LibrarySettings.DebugMode) 
                    return 1031;

                RegistryKey regKey = null;
                try
                {
                    regKey = Registry.CurrentUser.OpenSubKey(@"Software\Cyviza");
                    // When the key is missing, the LCID comes from the licence checker of the
                    // HardlockDemon singleton if it has been initialized, and 1031 otherwise.
                    if (regKey == null)
                    {
                        var demon = HardlockDemon.GetInstance();
                        var checker = demon.LicenseChecker;
                        if (checker == null)
                            return 1031;
                        return checker.getDllDaten().LCID;
                    }

                    // A missing value casts null to int and throws, and so does a value of another
                    // kind; the catch below turns both into 1031.
                    return (int)regKey.GetValue("LCID");
                }
                catch (Exception)
                {
                    return 1031;
                }
                finally
                {
                    if (regKey != null) 
                        regKey.Dispose();
                }
            }

            set
            {
                RegistryKey regKey = null;
                try
                {
                    // Unlike the getter, this setter does not catch errors, so they reach the
                    // caller.
                    regKey = Registry.CurrentUser.OpenSubKey(@"Software\Cyviza", true);
                    if (regKey == null)
                        regKey = Registry.CurrentUser.CreateSubKey(@"Software\Cyviza");
                    regKey.SetValue("LCID", value, RegistryValueKind.DWord);
                }
                finally
                {
                    if (regKey != null) 
                        regKey.Dispose();
                }
            }
        }

        public string TemplateDirPath { get; set; }

        public string SQLiteDbViewerPath { get; set; }

        public RegistrySettings()
        {
            propertyBag = new PropertyBag();
            ReadGlobalSettings();
        }

        public virtual object GetItem(string name)
        {
            return propertyBag[name];
        }

        /// <summary>
        /// Missing, non-numeric or zero values read as false and any other number as true; 2 or -1
        /// give true, while 0.4 rounds to 0 and gives false.
        /// </summary>
        public virtual bool GetIntegerItemAsBool(string name)
        {
            if (SafeCast.ToInt(propertyBag[name]) == 0)
                return false;
            return true;
        }

        public virtual void SetItem(string name, object value)
        {
            propertyBag[name] = value;
        }

        public virtual void SetIntegerItemAsBool(string name, bool b)
        {
            int val = b ? 1 : 0;
            // Stored as int 1 or 0, which Write then stores as a DWord.
            propertyBag[name] = val;
        }

        public void RefreshGlobalSettings()
        {
            // Overwrites TemplateDirPath and SQLiteDbViewerPath with the registry values,
            // discarding any unsaved changes to them.
            ReadGlobalSettings();
        }

        /// <summary>
        /// Read the registry entries of the <see cref="TemplateDirPath"/> and the <see cref="SQLiteDbViewerPath"/> of the current user.
        /// </summary>
        private void ReadGlobalSettings()
        {
            using (var view = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry32))
            {
                // The key is opened writable or created, so even reading creates it for a new
                // user.
                using var regKey = view.OpenSubKey(@"Software\Cyviza", true) ?? view.CreateSubKey(@"Software\Cyviza");

                object reg = regKey.GetValue("LisyVorlagenPfad");
                if (reg != null)
                {
                    TemplateDirPath = reg.ToString();
                }
                else
                {
                    // Without a stored value, the template folder defaults to the "system"
                    // subfolder of the program base path.
                    TemplateDirPath = Path.Combine(Paths.ProgramBasePath, "system");
                }

                // A missing value gives an empty string; a non-string value makes SafeCast throw.
                SQLiteDbViewerPath = SafeCast.ToString(regKey.GetValue("SQLiteDbViewerPath"));

                regKey.Close();
            }
        }
 
        /// <summary>
        /// Write the registry with the current settings <see cref="TemplateDirPath"/> and <see cref="SQLiteDbViewerPath"/>.
        /// </summary>
        private void WriteGlobalSettings()
        {
            using (RegistryKey view = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry32))
            {
                using RegistryKey regKey = view.OpenSubKey(@"Software\Cyviza", true) ?? view.CreateSubKey(@"Software\Cyviza");
                // A null path property would make SetValue throw ArgumentNullException.
                regKey.SetValue("LisyVorlagenPfad", TemplateDirPath);
                regKey.SetValue("SQLiteDbViewerPath", SQLiteDbViewerPath);

                regKey.Close();
            }
        }

        /// <summary>
        /// Read the registry under the root node "CURRENT_USER" (<see cref="RegistryHive.CurrentUser"/>).
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="items">The items.</param>
        public void Read(string path, IEnumerable<string> items)
        {
            Read(RegistryHive.CurrentUser, path, items);
        }

        public void Read(string path, IEnumerable<RegistryItem> items)
        {
            Read(RegistryHive.CurrentUser, path, items);
        }

        protected virtual void Read(RegistryHive rootNode, string path, IEnumerable<string> items)
        {
            using (RegistryKey view = RegistryKey.OpenBaseKey(rootNode, RegistryView.Registry32))
            {
                using RegistryKey regKey = view.OpenSubKey(path, true) ?? view.CreateSubKey(path);

                foreach (var item in items)
                {
                    // Missing values go into the bag as null, which Write later skips.
                    propertyBag[item] = regKey.GetValue(item);
                }

                regKey.Close();
            }
        }

        protected virtual void Read(RegistryHive rootNode, string path, IEnumerable<RegistryItem> items)
        {
            using (RegistryKey view = RegistryKey.OpenBaseKey(rootNode, RegistryView.Registry32))
            {
                using RegistryKey regKey = view.OpenSubKey(path, true) ?? view.CreateSubKey(path);

                foreach (var item in items)
                {
                    object value = regKey.GetValue(item.Name);

                    // If the value does not exist, then we write the
                    // default value back into the registry
                    if (value == null)
                    {
                        // Writes the default back, so after the first read the key holds every
                        // listed value; an item whose DefaultValue is null makes SetValue throw.
                        regKey.SetValue(item.Name, item.DefaultValue, item.ValueKind);
                        value = item.DefaultValue;
                    }

                    propertyBag[item.Name] = value;
                }

                regKey.Close();
            }
        }

        public void Write(string path)
        {
            Write(RegistryHive.CurrentUser, path);
        }

        protected virtual void Write(RegistryHive rootNode, string path)
        {
            // The global paths are saved first, so if that step fails the property bag is not
            // written at all.
            WriteGlobalSettings();

            using (RegistryKey view = RegistryKey.OpenBaseKey(rootNode, RegistryView.Registry32))
            {
                // The key is created when missing, as in Read.
                using (RegistryKey regKey = view.CreateSubKey(path))
                {
                    // For all other types SetValue infers the kind: int becomes DWord, string
                    // becomes String, string[] becomes MultiString, byte[] becomes Binary, and
                    // anything else is stored through its ToString.
                    foreach (KeyValuePair<string, object> entry in propertyBag)
                    {
                        // Null entries are skipped because the registry cannot store a null value;
                        // the value kind is inferred from the runtime type, and a long stays a QWord.
                        if (entry.Value is long)
                            regKey.SetValue(entry.Key, entry.Value, RegistryValueKind.QWord);
                        else if (entry.Value != null)
                            regKey.SetValue(entry.Key, entry.Value);
                    }
                }
            }
        }
    }
}
