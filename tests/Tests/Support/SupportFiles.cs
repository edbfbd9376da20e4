using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;

namespace Tests.Support
{
    /// <summary>
    /// A registry key for one test: created if missing and removed again on Dispose (from the
    /// first part of its path that did not exist before). In a key that existed, values set or
    /// watched get their old values back.
    /// </summary>
    internal sealed class TestKey : IDisposable
    {
        private readonly RegistryKey root;
        private readonly string path;
        private readonly string created;
        private readonly Dictionary<string, object> old = new Dictionary<string, object>();

        public TestKey(RegistryKey root, string path)
        {
            this.root = root;
            this.path = path;
            string[] parts = path.Split('\\');
            for (int i = 1; i <= parts.Length && created == null; i++)
            {
                using (RegistryKey key = root.OpenSubKey(string.Join("\\", parts, 0, i)))
                {
                    created = key == null ? string.Join("\\", parts, 0, i) : null;
                }
            }
            root.CreateSubKey(path).Dispose();
        }

        /// <summary>Sets a value; null deletes it.</summary>
        public TestKey Set(string name, object value)
        {
            Watch(name);
            using (RegistryKey key = root.OpenSubKey(path, true))
            {
                if (value == null)
                    key.DeleteValue(name, false);
                else
                    key.SetValue(name, value);
            }
            return this;
        }

        /// <summary>Restores a value that the code under test writes.</summary>
        public TestKey Watch(string name)
        {
            using (RegistryKey key = root.OpenSubKey(path))
            {
                if (!old.ContainsKey(name))
                {
                    old[name] = key.GetValue(name);
                }
            }
            return this;
        }

        public void Dispose()
        {
            if (created != null)
            {
                root.DeleteSubKeyTree(created, false);
                return;
            }
            using (RegistryKey key = root.OpenSubKey(path, true))
            {
                foreach (KeyValuePair<string, object> value in old)
                {
                    if (value.Value == null)
                        key.DeleteValue(value.Key, false);
                    else
                        key.SetValue(value.Key, value.Value);
                }
            }
        }
    }

    internal static class SupportFiles
    {
        /// <summary>The built stand-ins of the base components (stubs/Basiskomponenten).</summary>
        public static readonly string StandIns = Path.GetFullPath(Path.Combine(
            AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "..", "stubs", "Basiskomponenten", "bin"));

        /// <summary>Where the file-transfer stand-in puts what it uploads.</summary>
        public static readonly string Outbox = Path.Combine(StandIns, "Dateitransfer-Manager", "Ausgang");

        /// <summary>Points the base component folder (HKLM) at the stand-ins or another folder.</summary>
        public static TestKey BaseComponents(string folder = null)
        {
            return new TestKey(Registry.LocalMachine, @"SOFTWARE\Cyviza\Cyviza Basiskomponenten").Set("Programm", folder ?? StandIns);
        }

        /// <summary>Hides a base component folder that a run by hand may have left registered.</summary>
        public static TestKey NoBaseComponents()
        {
            return new TestKey(Registry.LocalMachine, @"SOFTWARE\Cyviza\Cyviza Basiskomponenten").Set("Programm", null);
        }

        /// <summary>Registers a program as the library looks it up (HKLM Software\Cyviza\Cyviza name).</summary>
        public static TestKey Program(string name, string directory, string exeName)
        {
            return new TestKey(Registry.LocalMachine, @"Software\Cyviza\Cyviza " + name).Set("Programm", directory).Set("ExeName", exeName);
        }

        /// <summary>
        /// Answers the send dialogs: the file picker with OK, the method dialog with the given
        /// button; the progress dialog closes itself, anything else is closed.
        /// </summary>
        public static Func<Form, bool> Answer(string methodButton)
        {
            return form =>
            {
                if (form.Name == "SendProjectToSupportDialog")
                    form.DialogResult = DialogResult.OK;
                else if (form.Name == "ChooseSendProjectMethodDialog")
                    ((Button)Control(form, methodButton)).PerformClick();
                else if (form.Name != "ProgressDialog")
                    form.Close();
                return true;
            };
        }

        public static Control Control(Control parent, string name)
        {
            return parent.Controls.Find(name, true).Single();
        }

        public static string[] ZipEntries(string zipPath)
        {
            using (ZipArchive zip = ZipFile.OpenRead(zipPath))
            {
                return zip.Entries.Select(e => e.FullName).OrderBy(n => n, StringComparer.Ordinal).ToArray();
            }
        }

        public static string ZipText(string zipPath, string entry)
        {
            using (ZipArchive zip = ZipFile.OpenRead(zipPath))
            using (var reader = new StreamReader(zip.GetEntry(entry).Open()))
            {
                return reader.ReadToEnd();
            }
        }

        /// <summary>The lines of a file another process writes, once it has the expected count.</summary>
        public static string[] WaitForLines(string path, int count)
        {
            var watch = Stopwatch.StartNew();
            while (watch.Elapsed < TimeSpan.FromSeconds(30))
            {
                try
                {
                    string[] lines = File.Exists(path) ? File.ReadAllLines(path) : new string[0];
                    if (lines.Length >= count)
                        return lines;
                }
                catch (IOException)
                {
                }
                Thread.Sleep(100);
            }
            throw new TimeoutException(path);
        }
    }
}
