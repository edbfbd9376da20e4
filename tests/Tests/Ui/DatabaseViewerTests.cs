/*
 * Tests DatabaseViewer against a shell script registered in the current user's registry as the
 * SQLite viewer. WithViewer writes the script and makes it executable with chmod. It stores the
 * script's path in the registry, runs the test on a new project's database path, and afterwards
 * restores the registry key or value exactly as it found it. The script records its first argument
 * in a file named after that argument with ".geoeffnet" appended. This lets the tests see which
 * file the viewer was started with. Because the viewer is a separate process, WaitFor polls for
 * its effects instead of asserting at once.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using BaseLibrary.Database;
using BaseLibrary.Misc;
using BaseLibrary.OfficeTools;
using Microsoft.Win32;
using Xunit;

namespace Tests.Ui
{
    public class DatabaseViewerTests
    {
        /// <summary>
        /// Key under HKEY_CURRENT_USER that holds SQLiteDbViewerPath; deleted as a whole afterwards
        /// if it did not exist before the test.
        /// </summary>
        private const string Key = @"Software\Cyviza";

        /// <summary>
        /// Points the registry's SQLite viewer path at a script that notes the file it was given
        /// and then waits, the way a viewer stays open; runs the test and restores the registry.
        /// </summary>
        private static void WithViewer(string script, Action<string> test)
        {
            string dir = TestFiles.NewDirectory(), viewer = Path.Combine(dir, "viewer.sh");
            // The marker line runs first, then the extra script lines given by the test.
            File.WriteAllText(viewer, "#!/bin/sh\necho \"$1\" > \"$1.geoeffnet\"\n" + script + "\n");
            Process.Start("chmod", "+x " + viewer).WaitForExit();
            bool existed = Registry.CurrentUser.OpenSubKey(Key) != null;
            // Null when the key or the value is absent; SetViewerPath then removes the value again
            // during the restore.
            object old = Registry.CurrentUser.OpenSubKey(Key)?.GetValue("SQLiteDbViewerPath");
            using (new ProgramInformationOverride("UiTests"))
            {
                try
                {
                    SetViewerPath(viewer);
                    test(Ui.NewProject(dir));
                }
                finally
                {
                    if (!existed)
                    {
                        Registry.CurrentUser.DeleteSubKeyTree(Key);
                    }
                    else
                    {
                        SetViewerPath(old);
                    }
                }
            }
        }

        private static void SetViewerPath(object path)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(Key))
            {
                if (path != null)
                {
                    key.SetValue("SQLiteDbViewerPath", path);
                }
                else
                {
                    // A null path means the key existed without the value, so the value is deleted
                    // rather than written.
                    key.DeleteValue("SQLiteDbViewerPath");
                }
            }
        }

        private static void WaitFor(Func<bool> condition)
        {
            // At most 500 polls of 10 ms, about five seconds. On timeout it returns silently and
            // the following assertion reports the failure.
            for (int i = 0; i < 500 && !condition(); i++)
            {
                Thread.Sleep(10);
            }
        }

        [Fact]
        public void OpensASQLiteDatabaseInTheRegisteredViewerAndClosesIt()
        {
            // exec makes sleep replace the shell, so the process returned by OpenDatabase is the
            // one that stays open until the viewer is closed.
            WithViewer("exec sleep 30", database =>
            {
                DatabaseViewer viewers = DatabaseViewer.Create();
                Assert.True(viewers.IsDatabaseViewerPresent(DatabaseFormat.SQLITEV3));
                Process viewer = viewers.OpenDatabase(database);
                WaitFor(() => File.Exists(database + ".geoeffnet"));
                Assert.Equal(database, File.ReadAllText(database + ".geoeffnet").Trim());
                Assert.True(viewers.AreDatabaseViewersActive());
                int id = viewer.Id;
                viewers.CloseActiveDatabaseViewers();
                WaitFor(() => Process.GetProcesses().All(p => p.Id != id));
                Assert.DoesNotContain(id, Process.GetProcesses().Select(p => p.Id));
                Assert.False(viewers.AreDatabaseViewersActive());
            });
        }

        [Fact]
        public void ForgetsAnExitedViewerAndReportsMissingViewers()
        {
            // An empty script exits right after writing the marker, so the viewer ends on its own
            // and must no longer count as active.
            WithViewer("", database =>
            {
                DatabaseViewer viewers = DatabaseViewer.Create();
                viewers.OpenDatabase(database);
                WaitFor(() => !viewers.AreDatabaseViewersActive());
                Assert.False(viewers.AreDatabaseViewersActive());

                string other = Path.Combine(Path.GetDirectoryName(database), "Alt.mdb");
                // A file with an .mdb name and non-SQLite content; its viewer would be Access,
                // which is reported as not present.
                File.WriteAllText(other, "kein SQLite");
                Assert.False(viewers.IsDatabaseViewerPresent(DatabaseFormat.ACCESS));
                // Pointing the registry at a file that does not exist makes the SQLite viewer
                // count as missing too.
                SetViewerPath(database + ".fehlt");
                using (var w = new ModalWindows())
                {
                    Assert.Null(viewers.OpenDatabase(other));
                    Assert.Null(viewers.OpenDatabase(database));
                    // Each failed open returns null and shows exactly one message naming the
                    // missing viewer.
                    Assert.Equal(new[] { "Microsoft Access wurde auf diesem Computer nicht gefunden.", "SQLite Datenbank-Manager wurde auf diesem Computer nicht gefunden." }, w.Messages);
                }
            });
        }
    }
}
