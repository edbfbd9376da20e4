/*
 * Tests the CAD and GIS helpers against the current user's registry and temporary files. Each
 * TestKey creates a registry key for its using block, and Set chains values onto it, so a test
 * builds exactly the keys the code under test reads. AutoCADVersionInfo takes an acad.exe path and
 * derives release number and product id from the install folder's name, while AutoCADConfiguration
 * edits support and trusted paths of one profile. The GIS tests register an add-in and a
 * configuration file into the add-in folder under the user's documents, write a startup file
 * there, and check version and file-name rules.
 */
using System;
using System.IO;
using System.Linq;
using BaseLibrary.ArcGIS;
using BaseLibrary.Configuration.CAD;
using Microsoft.Win32;
using Xunit;

namespace Tests.Support
{
    public class CadGisTests
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so every test gets its own directory.
        /// </summary>
        private readonly string dir = TestFiles.NewDirectory();

        [Fact]
        public void AutoCADSupportAndTrustedPathsChangeInTheActiveProfile()
        {
            const string release = @"Software\Autodesk\AutoCAD\R23.0";
            // The profiles key is reached through the subkey that the release key's CurVer value
            // names.
            const string profiles = release + @"\ACAD-2002:407\Profiles";
            var acad = new AutoCADVersionInfo("/Programme/Autodesk/AutoCAD Map 3D 2019/acad.exe");
            using (new TestKey(Registry.CurrentUser, release).Set("CurVer", "ACAD-2002:407"))
            using (new TestKey(Registry.CurrentUser, profiles).Set("", "Kanal"))
            using (new TestKey(Registry.CurrentUser, profiles + @"\Kanal\General").Set("ACAD", @"C:\acad\support;;C:\Cyviza\Lisp;"))
            using (new TestKey(Registry.CurrentUser, profiles + @"\Kanal\Variables"))
            using (new TestKey(Registry.CurrentUser, profiles + @"\<<Unbenannt>>\General"))
            {
                // (The registry here keeps key names in lower case.)
                Assert.Equal(new[] { "<<Unbenannt>>", "Kanal" }, AutoCADConfiguration.GetAllProfiles(acad).OrderBy(p => p), StringComparer.OrdinalIgnoreCase);
                var config = new AutoCADConfiguration(acad);
                // Matching ignores case, so c:\cyviza\lisp finds the stored entry, which keeps its
                // stored spelling, and only the new path is appended.
                config.AddSupportFilesPaths(new[] { @"c:\cyviza\lisp", @"C:\Cyviza\Vorlagen" });
                // Removal also ignores case and skips paths that are not in the list; the result
                // below shows the empty entry gone as well.
                config.RemoveSupportFilesPaths(new[] { @"C:\ACAD\Support", @"c:\acad\support", @"C:\fehlt" });
                // The blank path is never added, as the stored value below shows.
                config.AddTrustedPaths(new[] { @"C:\Cyviza\Lisp", " " });
                config.AddTrustedPaths(new[] { @"C:\Cyviza\Makros" });
                config.RemoveTrustedPaths(new[] { @"C:\Cyviza\Lisp" });

                // Lists are written back with a trailing semicolon.
                Assert.Equal(@"C:\Cyviza\Lisp;C:\Cyviza\Vorlagen;", Registry.GetValue(@"HKEY_CURRENT_USER\" + profiles + @"\Kanal\General", "ACAD", null));
                Assert.Equal(@"C:\Cyviza\Makros;", Registry.GetValue(@"HKEY_CURRENT_USER\" + profiles + @"\Kanal\Variables", "TRUSTEDPATHS", null));
                // A profile without support paths starts from an empty list.
                new AutoCADConfiguration(acad, "<<Unbenannt>>").AddSupportFilesPaths(new[] { @"C:\Cyviza\Lisp" });
                Assert.Equal(@"C:\Cyviza\Lisp;", Registry.GetValue(@"HKEY_CURRENT_USER\" + profiles + @"\<<Unbenannt>>\General", "ACAD", null));
            }
        }

        [Fact]
        public void AutoCADReleaseAndProductComeFromTheInstallFolder()
        {
            // Both values are derived from the product and year in the install folder's name.
            Assert.Equal("20.0 E000", Describe("/Autodesk/AutoCAD Civil 3D 2015/acad.exe"));
            Assert.Equal("18.2 A001", Describe("/Autodesk/AutoCAD 2012/acad.exe"));
            // A year outside the known range has no release number.
            Assert.Throws<ArgumentOutOfRangeException>(() => new AutoCADVersionInfo("/Autodesk/AutoCAD 2030/acad.exe").GetReleaseNumber());
            // A folder name without the product gives no product id.
            Assert.Throws<Exception>(() => new AutoCADVersionInfo("/Autodesk/Zeichner 2014/acad.exe").GetProductId());
            // From 2017 on the product id is registered; without it there is none.
            Assert.Equal("Could not determine the AutoCAD product id",
                Assert.Throws<Exception>(() => new AutoCADVersionInfo("/Autodesk/AutoCAD 2024/acad.exe").GetProductId()).Message);
        }

        /// <summary>
        /// Joins release number and product id with a space, so one assertion covers both.
        /// </summary>
        private static string Describe(string acadExePath)
        {
            var info = new AutoCADVersionInfo(acadExePath);
            return info.GetReleaseNumber() + " " + info.GetProductId();
        }

        [Fact]
        public void ArcGISProIsFoundAndGetsTheAddInConfigurationAndStartupFile()
        {
            string documents = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            string addIns = new ArcGISPro().GetDefaultAddInDirectory();
            Assert.Equal(Path.Combine(documents, "ArcGIS", "AddIns", "ArcGISPro"), addIns);
            // Remembered so that the finally block deletes the add-in folder only if this test
            // created it.
            bool addInsExisted = Directory.Exists(addIns);
            string addInFile = Path.Combine(dir, "FlussAddIn.esriAddinX");
            string configFile = Path.Combine(dir, "Fluss.proConfigX");
            File.WriteAllText(addInFile, "Add-In");
            File.WriteAllText(configFile, "Konfiguration");
            Directory.CreateDirectory(Path.Combine(dir, "bin"));
            // An empty placeholder for the program's executable, inside the install folder that
            // the registry key names.
            File.WriteAllText(Path.Combine(dir, "bin", "ArcGISPro.exe"), "");
            try
            {
                using (new TestKey(Registry.CurrentUser, @"Software\ESRI\ArcGISPro").Set("InstallDir", dir).Set("Version", "3.1.2"))
                {
                    var pro = new ArcGISPro();
                    Assert.True(pro.IsInstalled());
                    Assert.Equal("3.1.2", pro.GetVersion().ToString());

                    var addIn = new FlussArcGISProAddIn(addInFile);
                    // Registration copies the file into a subfolder of the default add-in folder;
                    // registering the same file again throws IOException.
                    addIn.Register(false);
                    Assert.True(addIn.IsRegistered());
                    Assert.True(File.Exists(Path.Combine(addIns, "Cyviza", "Fluss", "FlussAddIn.esriAddinX")));
                    Assert.Throws<IOException>(() => addIn.Register(false));
                    addIn.Unregister();
                    Assert.False(addIn.IsRegistered());

                    var config = new ArcGISProConfiguration(configFile);
                    // Configuration files go to a Configurations subfolder of the add-in folder.
                    config.Register(true);
                    Assert.Equal("Konfiguration", File.ReadAllText(Path.Combine(addIns, "Configurations", "Fluss.proConfigX")));
                    config.Unregister();
                    Assert.False(config.IsRegistered());

                    var startup = new FlussStartupFile();
                    startup.Create(new FlussStartupFileValues { ProjectDatabase = "/daten/Fluss.fdbs" });
                    // The startup file lies in the user's documents and holds the value as a
                    // "ProjectDatabase:path" line.
                    Assert.Equal("ProjectDatabase:/daten/Fluss.fdbs" + Environment.NewLine, File.ReadAllText(Path.Combine(documents, "fluss_arcgis_startup")));
                    startup.Delete();
                    Assert.False(File.Exists(Path.Combine(documents, "fluss_arcgis_startup")));
                }
                // Once the registry key is gone, the program no longer counts as installed.
                Assert.False(new ArcGISPro().IsInstalled());
            }
            finally
            {
                if (!addInsExisted && Directory.Exists(addIns))
                    Directory.Delete(addIns, true);
            }
        }

        [Fact]
        public void ArcGISProVersionsAndFilesFollowTheirRules()
        {
            var version = new ArcGISProVersion("3.1.2");
            // A version meets a minimum equal to itself.
            Assert.True(version.IsMinimumVersion("2.9") && version.IsMinimumVersion("3.1.2") && !version.IsMinimumVersion("3.2"));
            // IsVersion accepts a * wildcard for the last part; "3.1" without it does not match
            // 3.1.2.
            Assert.True(version.IsVersion("3.1.*") && !version.IsVersion("3.1"));
            Assert.False(new ArcGISProVersion("2.10.0").IsMinimumVersion("3.0"));
            // A pattern of a single part is rejected.
            Assert.Throws<ArgumentException>(() => version.IsVersion("3"));
            // Each file type demands its own extension.
            Assert.Throws<ArgumentException>(() => new ArcGISProConfiguration("Fluss.xml"));
            Assert.Throws<ArgumentException>(() => new FlussArcGISProAddIn("Fluss.zip"));

            // The user-defined add-in folders are the value names of this key, not their data.
            using (new TestKey(Registry.CurrentUser, @"Software\ESRI\ArcGISPro\Settings\Add-In Folders").Set(@"D:\AddIns", "").Set(@"E:\Fluss", ""))
            {
                Assert.Equal(new[] { @"D:\AddIns", @"E:\Fluss" }, new ArcGISPro().GetUserDefinedAddInDirectories().OrderBy(p => p, StringComparer.Ordinal));
            }
            // Without the key the result is an empty list rather than an error.
            Assert.Empty(new ArcGISPro().GetUserDefinedAddInDirectories());
        }
    }
}
