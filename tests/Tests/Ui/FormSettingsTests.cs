/*
 * Tests FormSettings and MdiManager. FormSettings stores a form's location, size and window state
 * in an XML file under Paths.FormSettingsPath. Its Deserialize returns a PropertyBag that
 * ApplySettings puts back on a form. WithSettingsFolder runs each settings test under a program
 * name of its own, so the files land in a separate application-data folder. Afterwards it removes
 * that folder, and also the parent folder if nothing else is left in it. The MdiManager test
 * checks the child count, the MDI parent assignment, and the order in which the two callbacks are
 * called as children open and close.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using BaseLibrary.DataStructures;
using BaseLibrary.GuiClasses;
using BaseLibrary.Misc;
using Xunit;

namespace Tests.Ui
{
    public class FormSettingsTests
    {
        /// <summary>Runs with a program name of its own and removes the folders the settings make.</summary>
        private static void WithSettingsFolder(Action<string> test)
        {
            using (new ProgramInformationOverride("UiTestsFormSettings"))
            {
                string appData = Paths.ApplicationDataPath, folder = Paths.FormSettingsPath;
                try
                {
                    test(folder);
                }
                finally
                {
                    Directory.Delete(appData, true);
                    // TrimEnd keeps GetDirectoryName from returning the same folder when the path
                    // ends in a separator.
                    string company = Path.GetDirectoryName(appData.TrimEnd(Path.DirectorySeparatorChar));
                    // The parent is removed only when empty, so other programs' data in it is left
                    // alone.
                    if (Directory.GetFileSystemEntries(company).Length == 0)
                    {
                        Directory.Delete(company);
                    }
                }
            }
        }

        [Fact]
        public void RestoresAFormsPositionSizeAndState()
        {
            WithSettingsFolder(folder =>
            {
                using (var saved = new Form { Name = "Hauptfenster", StartPosition = FormStartPosition.Manual, Location = new Point(120, 80), Size = new Size(420, 310) })
                using (var restored = new Form { StartPosition = FormStartPosition.Manual })
                {
                    saved.Show();
                    // Files are named relative to the settings folder; the same name is read back
                    // below.
                    new FormSettings().Serialize("Hauptfenster.xml", saved);
                    restored.Show();
                    var settings = new FormSettings();
                    settings.ApplySettings(settings.Deserialize("Hauptfenster.xml"), restored);
                    Assert.Equal(new Point(120, 80), restored.Location);
                    Assert.Equal(new Size(420, 310), restored.Size);
                    Assert.Equal(FormWindowState.Normal, restored.WindowState);
                }
            });
        }

        [Fact]
        public void MissingFileGivesNothingAndMissingValuesTheirDefaults()
        {
            WithSettingsFolder(folder =>
            {
                var settings = new FormSettings();
                Assert.Null(settings.Deserialize("fehlt.xml"));
                // Only an unparsable WindowState and no other values: each of the three settings
                // gets its default, (100,100), 300×300 and Normal.
                File.WriteAllText(Path.Combine(folder, "leer.xml"), "<FormSettings><WindowState>Riesig</WindowState></FormSettings>");
                PropertyBag bag = settings.Deserialize("leer.xml");
                Assert.Equal(new Point(100, 100), bag["Location"]);
                Assert.Equal(new Size(300, 300), bag["Size"]);
                Assert.Equal(FormWindowState.Normal, bag["WindowState"]);
            });
        }

        [Fact]
        public void MdiManagerCountsChildrenAndReportsWhetherAnyAreOpen()
        {
            using (var parent = new Form { IsMdiContainer = true })
            {
                parent.Show();
                var calls = "";
                // The first callback appends "0" and the second "1", so the order of calls can be
                // read from the string.
                var manager = new MdiManager(parent, () => calls += "0", () => calls += "1");
                var first = new Form();
                var second = new Form();
                manager.RegisterMdiChild(first);
                manager.RegisterMdiChild(second, child => child.Text = "Zweites");
                first.Show();
                second.Show();
                Assert.Equal(2, manager.ChildWindowCount);
                Assert.Same(parent, second.MdiParent);
                first.Close();
                second.Close();
                // Two shows and two closes yield "1110": three calls to the second callback, and
                // the first only after the last child has closed.
                Assert.Equal("1110", calls);

                // Rejected: a parent that is not an MDI container (here with one callback null),
                // and a parent whose two callbacks are both null.
                Assert.Throws<ArgumentException>(() => new MdiManager(new Form(), null, () => { }));
                Assert.Throws<ArgumentException>(() => new MdiManager(parent, null, null));
            }
        }
    }
}
