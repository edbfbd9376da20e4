/*
 * Covers three process-level helpers. The licence watchdog must refuse to start without a dongle.
 * An assembly load context resolves assemblies from one folder only while it is alive. An access
 * tracker records each attached process in a shared track file. The load test writes real
 * assemblies with Reflection.Emit, and the watchdog test must dispose its process-wide singleton.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using BaseLibrary.Hardlock;
using BaseLibrary.IO;
using BaseLibrary.Reflection;
using Xunit;

namespace Tests.Support
{
    public class RuntimeTests
    {
        private readonly string dir = TestFiles.NewDirectory();

        /// <summary>
        /// The watchdog is one per process and its Initialize runs once: this is the only test
        /// that calls it, and it disposes the watchdog so later code sees no checker.
        /// </summary>
        [Fact]
        public void LicenceWatchdogRefusesToRunWithoutADongle()
        {
            HardlockDemon demon = HardlockDemon.GetInstance();
            string refusal;
            // A separate checker yields the expected refusal text from the same status and error
            // message, and it is disposed before the watchdog starts.
            using (var checker = new LicenceChecker("FlussViewer.exe"))
            {
                refusal = string.Format(HardlockResource.HARDLOCK_ERROR_STATUS, checker.getProductLicenceStatus(), checker.getLastErrorMessage());
            }
            try
            {
                using (var windows = new ModalWindows())
                {
                    // Initialize both shows the refusal as a message and throws it.
                    Assert.Equal(refusal, Assert.Throws<Exception>(() => demon.Initialize("/opt/Fluss/FlussViewer.exe")).Message);
                    Assert.Equal(new[] { refusal }, windows.Messages);
                }
                Assert.False(demon.IsRunning);
                Assert.NotEqual(0, demon.LicenseChecker.getProductLicenceStatus());
                // A second Initialize throws even though the first one failed, because it runs
                // only once.
                Assert.Throws<ApplicationException>(() => demon.Initialize("/opt/Fluss/FlussViewer.exe"));
            }
            finally
            {
                demon.Dispose();
            }
            Assert.Null(demon.LicenseChecker);
        }

        /// <summary>Writes a small assembly with one public type.</summary>
        private static void SaveAssembly(string folder, string name, string fileName, string typeName, string culture = null)
        {
            // With no culture the assembly is culture-invariant, which shows up as Culture=neutral
            // in Identity.
            var assemblyName = new AssemblyName(name) { CultureInfo = culture == null ? CultureInfo.InvariantCulture : new CultureInfo(culture) };
            AssemblyBuilder assembly = AppDomain.CurrentDomain.DefineDynamicAssembly(assemblyName, AssemblyBuilderAccess.Save, Directory.CreateDirectory(folder).FullName);
            // The type has to be created before Save, or the saved module would lack it.
            assembly.DefineDynamicModule(name, fileName).DefineType(typeName, TypeAttributes.Public).CreateType();
            assembly.Save(fileName);
        }

        private static string Identity(string culture)
        {
            return ", Version=0.0.0.0, Culture=" + culture + ", PublicKeyToken=null";
        }

        [Fact]
        public void LoadContextFindsAssembliesInItsFolderWhileAlive()
        {
            // Loaded assemblies stay in the process, so each run uses new names.
            string name = "Erweiterung" + Guid.NewGuid().ToString("N");
            // The .exe and the .dll share one assembly name but hold different types, so the type
            // found shows which file was loaded.
            SaveAssembly(dir, name, name + ".exe", "AusExe");
            SaveAssembly(dir, name, name + ".dll", "AusDll");
            SaveAssembly(Path.Combine(dir, "de"), name + ".resources", name + ".resources.dll", "Texte", "de");
            // The Spaet assembly is requested only after disposal, to show that resolution stops
            // then.
            SaveAssembly(dir, name + "Spaet", name + "Spaet.dll", "Spaet");
            File.WriteAllText(Path.Combine(dir, "Kaputt.dll"), "kein Assembly");

            using (var context = new AssemblyLoadContext(dir))
            {
                // Lookups by full name, as for references: the .exe before the .dll; resources in
                // their culture's folder only.
                Assert.NotNull(Assembly.Load(name).GetType("AusExe"));
                Assert.NotNull(Assembly.Load(name + Identity("neutral")).GetType("AusExe"));
                Assert.NotNull(Assembly.Load(name + ".resources" + Identity("de")).GetType("Texte"));
                // The satellite lives only in the de folder, so a neutral-culture request for it
                // fails.
                Assert.Throws<FileNotFoundException>(() => Assembly.Load(name + ".resources" + Identity("neutral")));

                Assert.NotNull(context.LoadAssembly(name + ".dll").GetType("AusDll"));
                // Repeated loads of one file return the same assembly instance.
                Assert.Same(context.LoadAssembly(name + ".dll"), context.LoadAssembly(name + ".dll"));
                Assert.Null(context.LoadAssembly("Fehlt.dll"));
                // Missing or non-assembly files yield null instead of an exception.
                Assert.Null(context.LoadAssembly("Kaputt.dll"));
            }
            Assert.Throws<FileNotFoundException>(() => Assembly.Load(name + "Spaet" + Identity("neutral")));
            Assert.Throws<ArgumentException>(() => new AssemblyLoadContext(Path.Combine(dir, "fehlt")));
        }

        [Fact]
        public void AccessTrackerRecordsAndRemovesItsProcessInTheTrackFile()
        {
            string database = Path.Combine(dir, "Netz.rdbs");
            string trackFile = Path.Combine(dir, "Netz.access_track");
            // The FileMode.Open below needs the track file beside the database, so the tracker
            // must have created it on construction.
            using (var tracker = new ConcurrentFileAccessTracker(database, "Kanal|plot"))
            {
                // Another process is attached already.
                using (var other = new FileStream(trackFile, FileMode.Open, FileAccess.Write, FileShare.ReadWrite))
                using (var writer = new StreamWriter(other))
                    writer.Write("PC-7|meier|4711|FlussViewer");

                // Attaching twice succeeds, but the entries show only one line for this process.
                Assert.True(tracker.Attach() && tracker.Attach());
                ConcurrentFileAccessTrackerEntry[] entries = tracker.GetAttachedEntries().ToArray();
                // The process name is the last field, and "Kanal|plot" comes back whole even
                // though it contains the separator.
                Assert.Equal(new object[] { "PC-7", "meier", 4711, "FlussViewer", Environment.MachineName, Environment.UserName, Process.GetCurrentProcess().Id, "Kanal|plot" },
                    entries.SelectMany(e => new object[] { e.MachineName, e.UserName, e.ProcessId, e.ProcessName }));

                Assert.True(tracker.Detach());
                // Detach removes only this process's line.
                Assert.Equal(new[] { "PC-7|meier|4711|FlussViewer" }, File.ReadAllLines(trackFile));
            }
            // Disposing deletes the track file even though the other process's line is still in
            // it.
            Assert.False(File.Exists(trackFile));
            // A line with fewer than four fields is rejected.
            Assert.Throws<FormatException>(() => ConcurrentFileAccessTrackerEntry.FromString("PC-7|meier|4711"));
        }
    }
}
