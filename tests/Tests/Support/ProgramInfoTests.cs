/*
 * Tests program information read from the registry: news settings, installed programs with their
 * paths and versions, copying an installed sample project into the user's documents, and
 * RegistrySettings. TestKey and Program from SupportFiles set up keys for a using block.
 * ProgramInformationOverride replaces the static program values for its block and restores them
 * afterwards, as the end of the version test shows.
 */
using System;
using System.IO;
using BaseLibrary;
using BaseLibrary.Misc;
using BaseLibrary.NewsSystem;
using BaseLibrary.ProjectClasses;
using Microsoft.Win32;
using Xunit;
using static Tests.Support.SupportFiles;

namespace Tests.Support
{
    public class ProgramInfoTests
    {
        private readonly string dir = TestFiles.NewDirectory();

        [Fact]
        public void NewsSettingsLiveUnderTheUsersCyvizaKey()
        {
            // NewsNotification starts with no value, which counts as enabled, and 0 switches
            // notifications off.
            using (TestKey cyviza = new TestKey(Registry.CurrentUser, @"SOFTWARE\Cyviza").Set("NewsNotification", null).Watch("LastNewsRead"))
            {
                Assert.True(CyvizaNewsClient.AreNewsNotificationsEnabled());
                cyviza.Set("NewsNotification", 0);
                Assert.False(CyvizaNewsClient.AreNewsNotificationsEnabled());

                var read = new DateTime(2024, 5, 17, 14, 5, 9);
                // The stored time reads back equal to the one set.
                CyvizaNewsClient.SetLastNewsRead(read);
                Assert.Equal(read, CyvizaNewsClient.GetLastNewsRead());

                // The news client is no stand-in: without it nothing is started.
                using (BaseComponents())
                {
                    Assert.Null(CyvizaNewsClient.StartNewsClientApp("-Tray"));
                }
            }
        }

        [Fact]
        public void CopiesTheInstalledSampleProjectForTheUser()
        {
            Directory.CreateDirectory(Path.Combine(dir, "Beispiel", "Karten"));
            File.WriteAllText(Path.Combine(dir, "Beispiel", "Beispiel.rdbs"), "Projekt");
            File.WriteAllText(Path.Combine(dir, "Beispiel", "Karten", "Lageplan.dwg"), "Plan");
            // Before the program is registered, copying is refused with this message.
            Assert.Equal("Das Programm \"SupportBeispiel\" ist auf diesem Computer nicht installiert.",
                Assert.Throws<Exception>(() => SampleProject.CreateUserSampleProjectDirectory("SupportBeispiel")).Message);

            string copy;
            // The registered install folder holds the sample in Beispiel, including a subfolder.
            using (Program("SupportBeispiel", dir, "SupportBeispiel.exe"))
            {
                copy = SampleProject.CreateUserSampleProjectDirectory("SupportBeispiel");
            }
            try
            {
                // The copy lands under the user's documents in a folder for the program, keeping
                // the sample folder's name and its subfolders.
                Assert.Equal(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Cyviza", "SupportBeispiel", "Beispiel"), copy);
                Assert.Equal("Projekt", File.ReadAllText(Path.Combine(copy, "Beispiel.rdbs")));
                Assert.Equal("Plan", File.ReadAllText(Path.Combine(copy, "Karten", "Lageplan.dwg")));
            }
            finally
            {
                // Deletes the program's folder, the parent of the copy, so the user's documents
                // are left as before.
                Directory.Delete(Path.GetDirectoryName(copy), true);
            }
        }

        [Fact]
        public void InstalledProgramsAndPathsComeFromTheRegistry()
        {
            using (Program("Kanalplot", dir, "Kaplot.exe").Set("Version", "9.1").Set("VersionExtended", "9.1.3 (Build 7)"))
            using (BaseComponents("/opt/Basiskomponenten"))
            using (new ProgramInformationOverride("Kaplot", "Kanalplot"))
            {
                // The program is found by its executable's name through the registered key.
                var kaplot = new CyvizaProgramInfo("Kaplot.exe");
                Assert.True(kaplot.IsInstalled());
                Assert.Equal(Path.Combine(dir, "Kaplot.exe"), kaplot.GetExecutablePath());
                Assert.Equal("9.1 / 9.1.3 (Build 7)", kaplot.GetVersion() + " / " + kaplot.GetVersionExtended());
                // With the override naming Kaplot, ProgramBasePath is Kaplot's registered folder.
                Assert.Equal(dir, Paths.ProgramBasePath);
                Assert.Equal("/opt/Basiskomponenten", Paths.BaseComponentPath);
                Assert.Equal("Kanalplot", ProgramInformation.ProgramInfo);
            }
            // After the keys are gone, no installation directory is found.
            Assert.Null(new CyvizaProgramInfo("Kaplot").GetInstallationDirectory());
        }

        [Fact]
        public void ProgramVersionComesFromTheRegistryUnlessSet()
        {
            string before = ProgramInformation.ProgramName;
            // The machine-wide key is looked up under Wow6432Node only when pointers are not 4
            // bytes, that is in a 64-bit process.
            string key = IntPtr.Size == 4 ? @"Software\Cyviza\Cyviza SupportProgramm" : @"Software\Wow6432Node\Cyviza\Cyviza SupportProgramm";
            using (new TestKey(Registry.LocalMachine, key).Set("Version", "2.0").Set("VersionExtended", "2.0.1"))
            using (new ProgramInformationOverride("SupportProgramm"))
            {
                // Without an explicit version, both version values come from the registry key.
                Assert.Equal("SupportProgramm 2.0 2.0.1", string.Join(" ", ProgramInformation.ProgramDisplayName, ProgramInformation.ProgramVersion, ProgramInformation.ProgramVersionExtended));
                using (new ProgramInformationOverride("SupportProgramm", "Support", "3.0"))
                {
                    // A version given to the override replaces only ProgramVersion; the extended
                    // version still comes from the registry.
                    Assert.Equal("Support 3.0 2.0.1", string.Join(" ", ProgramInformation.ProgramDisplayName, ProgramInformation.ProgramVersion, ProgramInformation.ProgramVersionExtended));
                }
                // Disposing the inner override brings back the outer one's values.
                Assert.Equal("SupportProgramm", ProgramInformation.ProgramDisplayName);
            }
            Assert.Equal(before, ProgramInformation.ProgramName);
        }

        [Fact]
        public void RegistrySettingsFillDefaultsAndWriteBack()
        {
            const string path = @"Software\CyvizaSupportTests\Einstellungen";
            using (new TestKey(Registry.CurrentUser, @"Software\Cyviza").Set("LisyVorlagenPfad", "/vorlagen").Watch("SQLiteDbViewerPath").Watch("LCID"))
            using (new TestKey(Registry.CurrentUser, path).Set("Raster", 2))
            {
                var settings = new RegistrySettings();
                Assert.Equal("/vorlagen", settings.TemplateDirPath);
                // Each item has a name, a kind and optionally a default; Raster exists and keeps
                // its stored 2, while the other items get empty values of their kind.
                settings.Read(path, new[] { new RegistryItem("Raster", RegistryValueKind.DWord, 5), new RegistryItem("Titel", RegistryValueKind.String),
                    new RegistryItem("Pfade", RegistryValueKind.MultiString), new RegistryItem("Muster", RegistryValueKind.Binary) });
                Assert.Equal(2, settings.GetItem("Raster"));
                Assert.Equal("", settings.GetItem("Titel"));
                Assert.Empty((string[])settings.GetItem("Pfade"));
                Assert.Empty((byte[])settings.GetItem("Muster"));
                // The flag is stored as an integer and read back as a bool below.
                settings.SetIntegerItemAsBool("Fangen", true);
                // A long above the int range is written as a QWord, as checked below.
                settings.SetItem("Zaehler", 7000000000L);
                settings.SQLiteDbViewerPath = "/viewer";
                settings.Write(path);
                // A key that was never read is created.
                settings.Write(path + @"\Neu");
                using (RegistryKey written = Registry.CurrentUser.OpenSubKey(path + @"\Neu"))
                {
                    Assert.Equal(RegistryValueKind.QWord, written.GetValueKind("Zaehler"));
                }

                var again = new RegistrySettings();
                // Read also takes plain names; a string value or a missing name reads as false.
                again.Read(path, new[] { "Fangen", "Titel", "Fehlt" });
                Assert.True(again.GetIntegerItemAsBool("Fangen"));
                Assert.False(again.GetIntegerItemAsBool("Titel") || again.GetIntegerItemAsBool("Fehlt"));
                // A new instance reads back the viewer path set before.
                Assert.Equal("/viewer", again.SQLiteDbViewerPath);

                // The language is fixed in debug mode and stored otherwise.
                settings.LCID = 1033;
                // In debug mode LCID stays 1031 whatever is set.
                Assert.Equal(1031, settings.LCID);
                LibrarySettings.DebugMode = false;
                try
                {
                    Assert.Equal(1033, settings.LCID);
                }
                finally
                {
                    // Reset in finally so that later tests run in debug mode again.
                    LibrarySettings.DebugMode = true;
                }
            }
        }
    }
}
