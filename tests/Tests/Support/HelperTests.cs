/*
 * Tests the library's small helpers, each in its own fact, against a fresh directory, registry
 * keys made by TestKey and Program, and the test programs in SupportFiles. The program-start test
 * expects a program that writes the options it receives into Outbox, so Dispose deletes that
 * folder after every test. ModalWindows catches message boxes, records their texts and can answer
 * them, so rule checks and the recent-files menu run without a user.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BaseLibrary.CheckList;
using BaseLibrary.CommandLineInterface;
using BaseLibrary.Misc;
using BaseLibrary.RecentFiles;
using Microsoft.Win32;
using Xunit;
using static Tests.Support.SupportFiles;

namespace Tests.Support
{
    public class HelperTests : IDisposable
    {
        private readonly string dir = TestFiles.NewDirectory();

        public void Dispose()
        {
            if (Directory.Exists(Outbox))
                Directory.Delete(Outbox, true);
        }

        [Fact]
        public void SafeCastConvertsLooseValuesOrGivesTheDefault()
        {
            Assert.Equal(7, SafeCast.ToInt(DBNull.Value, 7));
            // Halves round to even, so 2.5 gives 2 and 3.5m gives 4, and a numeric string gives 0
            // instead of being parsed.
            Assert.Equal(new[] { 2, 4, 0 }, new[] { SafeCast.ToInt(2.5), SafeCast.ToInt(3.5m), SafeCast.ToInt("5") });
            // A byte is not converted to a short, so the default 9 comes back.
            Assert.Equal(9, SafeCast.ToShort((byte)1, 9));
            Assert.Equal(3L, SafeCast.ToLong((ushort)3));
            // A double too large for float becomes positive infinity instead of throwing.
            Assert.Equal(float.PositiveInfinity, SafeCast.ToFloat(1e300));
            Assert.Equal(0.5, SafeCast.ToDouble(0.5f));
            // The integer 1 gives false, and a date string gives DateTime.MinValue.
            Assert.False(SafeCast.ToBool(1));
            Assert.Equal(DateTime.MinValue, SafeCast.ToDateTime("2020-01-01"));
            Assert.Equal("x", SafeCast.ToString(null, "x"));
            // Unlike the cases above, an int passed to ToString throws instead of giving a
            // default, and 70000 overflows a short.
            Assert.Throws<InvalidCastException>(() => SafeCast.ToString(5));
            Assert.Throws<OverflowException>(() => SafeCast.ToShort(70000));
        }

        [Fact]
        public void StringToolsReduceTrimAndCompareNames()
        {
            // Runs of the given character collapse to one; with no character given, as the next
            // line shows, runs of any repeated character collapse.
            Assert.Equal("a-b-c", StringTools.Reduce("a--b---c", '-'));
            Assert.Equal("aba", StringTools.Reduce("aabbba"));
            // Tabs, line breaks and double spaces each become one space, while leading and
            // trailing spaces stay.
            Assert.Equal(" a b ", StringTools.ReduceWhitespaces(" a\t\r\nb  "));
            // With 2, "xx  y" loses its first two characters and the whitespace after them; a
            // count beyond the length returns "ab" unchanged.
            Assert.Equal("y", StringTools.DropWhile("xx  y", char.IsWhiteSpace, 2));
            Assert.Equal("ab", StringTools.DropWhile("ab", char.IsWhiteSpace, 5));
            // The trailing number is raised even when it gains a digit, while a trailing 0 gives
            // null.
            Assert.Equal("Plan10", StringTools.GetNextAvailableName("Plan9"));
            Assert.Null(StringTools.GetNextAvailableName("Plan0"));
            // Counts equal characters only up to the first difference: "abcx" and "abdx" share
            // "ab", so the result is 2 even though the last characters match.
            Assert.Equal(2, StringTools.NumberEqualChars("abcx", "abdx"));
            // The shared prefix as a percentage of the length: 2 of 3 characters gives 200/3,
            // about 66.67.
            Assert.Equal(200.0 / 3, StringTools.Similarity("abc", "abd"), 6);
            string first = "eins", second = "zwei";
            MiscFunctions.SwapRefs(ref first, ref second);
            Assert.Equal("zwei eins", first + " " + second);
        }

        [Fact]
        public void StartsAnInstalledProgramWithItsCommandLine()
        {
            string project = Path.Combine(dir, "Mein Netz.rdbs");
            File.WriteAllText(project, "");
            // Program registers the given folder and executable under the program's name while the
            // block lasts.
            using (Program("Dateitransfer", Path.Combine(StandIns, "Dateitransfer-Manager"), "FTMClient.exe"))
            using (Process process = CyvizaProgramStarter.Start("Dateitransfer", project, "Fluss Viewer", "upload=" + project, "source=Test"))
            {
                // Waits at most 30 seconds, so a hung program fails the test instead of blocking
                // it.
                Assert.True(process.WaitForExit(30000));
                Assert.Equal(0, process.ExitCode);
            }
            Assert.Equal(new[] { "Caller: Fluss Viewer", "Source: Test" }, WaitForLines(Path.Combine(Outbox, "Mein Netz.rdbs.txt"), 2));
            // Once the registration block has ended, the program counts as not installed.
            Assert.Equal("Programm 'Dateitransfer' ist auf diesem PC nicht installiert",
                Assert.Throws<Exception>(() => CyvizaProgramStarter.Start("Dateitransfer")).Message);
        }

        [Fact]
        public void CommandLinesAreBuiltAndParsedByTheirRules()
        {
            // "--" is the option prefix; a "+" prefix is rejected below.
            var builder = new CommandLineBuilder("--");
            builder.AddProjectPath("/daten/Mein Netz.rdbs");
            builder.AddOption("Caller", "Fluss Viewer");
            // A value that is already quoted is not quoted again, while the path and "Fluss
            // Viewer" get quotes because of their spaces.
            builder.AddOption("Filter", "\"a b\"");
            builder.AddOption("Tray");
            Assert.Equal("\"/daten/Mein Netz.rdbs\" --Caller=\"Fluss Viewer\" --Filter=\"a b\" --Tray", builder.GetCommandLineArgs());
            Assert.Throws<ArgumentException>(() => new CommandLineBuilder("+"));
            // Names that are blank or contain a space, dash or slash are refused.
            foreach (string badName in new[] { " ", "a b", "a-b", "a/b" })
                Assert.Throws<ArgumentException>(() => builder.AddOption(badName));
            Assert.Throws<ArgumentException>(() => builder.AddSymbol(""));

            // Options may start with - or /. A value either follows as the next item or comes
            // after the first = of the option, a lone "=" is skipped, and an option at the end has
            // no value, which gives 5 entries.
            CommandLineArgumentCollection args = CommandLineParser.Parse(new[] { "Netz.RDBS", "-caller", "Fluss", "=", "--Zoom=a=b", "/Tray", "Plan.txt", "/Leer" });
            // The first item without a prefix is the project path, kept in its case.
            Assert.Equal("Netz.RDBS", args.GetProjectPath());
            Assert.Equal("Fluss", args.GetArgument("CALLER").Value);
            Assert.Equal("a=b", args.GetArgument("zoom").Value);
            // Names and values match regardless of case.
            Assert.True(args.GetArgument("Tray").IsValueEqual("PLAN.TXT"));
            Assert.True(args.GetArgument("Leer").IsOption() && args.GetArgument("Leer").IsValueEqual(null));
            Assert.Equal(5, args.Count);
            // An explicit ProjectPath option wins over a leading path.
            Assert.Equal("x.fdb", CommandLineParser.Parse(new[] { "a.rdb", "/ProjectPath=x.fdb" }).GetProjectPath());
            // Null input parses to an empty collection.
            Assert.Equal(0, CommandLineParser.Parse(null).Count);
        }

        [Fact]
        public void CheckListStopsAtTheFirstViolatedRule()
        {
            var log = new List<string>();
            var list = new CheckList();
            // A ComplexRule takes a check, an action for a violation, an action for when it holds
            // and a message; this check passes, so its second action runs.
            list.AddRule(new ComplexRule(() => true, () => log.Add("verletzt 1"), () => log.Add("gelöst 1"), "Meldung 1"));
            int second = list.AddRule(new Rule(() => false, () => log.Add("verletzt 2"), "Die Höhe fehlt."));
            // The first run never reaches this rule because rule two fails before it.
            list.AddRule(new Rule(() => { log.Add("geprüft 3"); return true; }, null, null));

            using (var windows = new ModalWindows())
            {
                // The failing rule's message is shown once as a modal box and captured by
                // ModalWindows.
                Assert.False(list.CheckRules());
                Assert.Equal(new[] { "Die Höhe fehlt." }, windows.Messages);
            }
            Assert.Equal(new[] { "gelöst 1", "verletzt 2" }, log);

            // A deactivated rule is skipped, so the check reaches and runs the third rule.
            list.GetRule(second).Active = false;
            Assert.True(list.CheckRules());
            Assert.Equal("geprüft 3", log.Last());
            // A rule already in the list cannot be added again.
            Assert.Throws<ArgumentException>(() => list.AddRule(list.GetRule(second)));
            list.RemoveRule(second);
            // GetRule gives null for a removed index.
            Assert.Null(list.GetRule(second));
        }

        /// <summary>
        /// A main form that records each path the recent-files menu asks it to open.
        /// </summary>
        private sealed class ProjectForm : Form, IRecentFilesManager
        {
            public readonly List<string> Opened = new List<string>();

            public void UseRecentFilesManager(string projectPath)
            {
                Opened.Add(projectPath);
            }
        }

        [Fact]
        public void RecentFilesComeFromTheRegistryAndGoBackThere()
        {
            const string path = @"Software\CyvizaSupportTests\Projektliste";
            string[] keys = { "Projektliste_1", "Projektliste_2", "Projektliste_3" };
            string[] files = new[] { "a.rdbs", "b.rdbs", "c.rdbs" }.Select(f => Path.Combine(dir, f)).ToArray();
            foreach (string file in files)
                File.WriteAllText(file, "");
            // The middle entry names a file that does not exist.
            using (new TestKey(Registry.CurrentUser, path).Set(keys[0], files[0]).Set(keys[1], Path.Combine(dir, "weg.rdbs")).Set(keys[2], files[1]))
            using (var form = new ProjectForm())
            {
                var menu = new ToolStripMenuItem();
                // The capacity is 2, and the missing file is dropped on reading, which leaves a
                // and b.
                var manager = new RecentFilesManager(form, menu, 2, new RecentFilesRegistryReader(path, keys));
                Assert.Equal(new[] { files[0], files[1] }, manager.Elements);

                manager.AddItem(files[2]);
                // Adding c pushes b out of the two-entry list; adding a again in upper case
                // replaces its entry with the new spelling and moves it to the front.
                manager.AddItem(files[0].ToUpperInvariant());
                Assert.Equal(new[] { files[0].ToUpperInvariant(), files[2] }, manager.Elements);
                // Menu items follow the order of Elements, so the second item opens c.
                menu.DropDownItems[1].PerformClick();
                Assert.Equal(new[] { files[2] }, form.Opened);

                new RecentFilesRegistryWriter(path, keys, manager.Elements).Write();
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(path))
                {
                    // Keys beyond the list's length get no value.
                    Assert.Equal(new object[] { files[0].ToUpperInvariant(), files[2], null }, keys.Select(k => key.GetValue(k)));
                }
            }
        }

        [Fact]
        public void RecentFilesOfferToRemoveAVanishedFile()
        {
            const string path = @"Software\CyvizaSupportTests\Neu";
            using (new TestKey(Registry.CurrentUser, path))
            using (var form = new ProjectForm())
            {
                Assert.Throws<ArgumentException>(() => new RecentFilesManager(new Form(), new ToolStripMenuItem(), 4));

                // A missing key is made by the reader, so the writer can fill it.
                Registry.CurrentUser.DeleteSubKey(path);
                var menu = new ToolStripMenuItem();
                var manager = new RecentFilesManager(form, menu, 4, new RecentFilesRegistryReader(path, new[] { "P1" }));
                // With an empty list the menu is disabled.
                Assert.False(menu.Enabled);
                manager.AddItem(Path.Combine(dir, "weg.rdbs"));
                new RecentFilesRegistryWriter(path, new[] { "P1" }, manager.Elements).Write();
                Assert.Equal(Path.Combine(dir, "weg.rdbs"), Registry.CurrentUser.OpenSubKey(path).GetValue("P1"));

                // Every box is answered Yes, agreeing to remove the entry of a file that no longer
                // exists.
                using (var windows = new ModalWindows(box => { box.DialogResult = DialogResult.Yes; return true; }))
                {
                    menu.DropDownItems[0].PerformClick();
                    Assert.Contains("weg.rdbs", windows.Messages.Single());
                }
                // The vanished entry is removed, the menu disabled again, and nothing is opened.
                Assert.Empty(manager.Elements);
                Assert.False(menu.Enabled || form.Opened.Any());
            }
        }
    }
}
