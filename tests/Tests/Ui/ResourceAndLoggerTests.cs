/*
 * Tests GlobalResourceManager, which registers embedded resources under aliases and looks strings
 * up by alias and key, and SimpleLogger, which collects indented lines and saves them below a
 * header. The resource test uses the NumericTextBox resource from the library assembly. The logger
 * test runs under a ProgramInformationOverride whose second argument appears in the header.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using BaseLibrary.Controls;
using BaseLibrary.Logging;
using BaseLibrary.Misc;
using BaseLibrary.Resources;
using Xunit;

namespace Tests.Ui
{
    public class ResourceAndLoggerTests
    {
        [Fact]
        public void LooksUpStringsByAliasAndKeepsAliasesUnique()
        {
            Assembly library = typeof(NumericTextBox).Assembly;
            GlobalResourceManager resources = GlobalResourceManager.GetInstance();
            // Registers the NumericTextBox resource under the alias UiZahlen; strings are then
            // found by alias and key.
            resources.OpenResource("BaseLibrary.Controls.NumericTextBoxResource", "UiZahlen", library);
            Assert.Equal("which", GlobalResourceManager.GetString("UiZahlen", "WHICH"));
            Assert.NotNull(GlobalResourceManager.GetDefaultResourceManager());

            // An alias already in use cannot be given to another resource.
            Assert.Throws<Exception>(() => resources.OpenResource("BaseLibrary.TextResource", "UiZahlen", library));
            resources.OpenResource("BaseLibrary.Controls.NumericTextBoxResource", "UiZahlen2", library);
            // Opening the same resource under a second alias throws nothing, but that alias yields
            // no manager.
            Assert.Null(GlobalResourceManager.GetResourceManager("UiZahlen2"));
            // An unknown alias yields null rather than an exception.
            Assert.Null(GlobalResourceManager.GetString("UiUnbekannt", "WHICH"));
        }

        [Fact]
        public void LoggerWritesAHeaderAndIndentedLines()
        {
            using (new ProgramInformationOverride("UiTests", "Kanalnetz"))
            {
                var log = new SimpleLogger("Prüfung");
                Assert.False(log.HasContent);
                log.AddLine("Start");
                // Level 2 with the default indent character gives two spaces before the line.
                log.IndentLevel = 2;
                log.AddLine("Haltung 1");
                // Switching to a tab gives two tabs at the same level.
                log.IndentChar = '\t';
                log.AddLine("Haltung 2");
                // A negative level gives no indentation.
                log.IndentLevel = -1;
                log.AddLine("Ende");
                string file = Path.Combine(TestFiles.NewDirectory(), "Prüfung.log");
                log.Save(file);

                string[] lines = File.ReadAllLines(file);
                Assert.Equal("Kanalnetz - Prüfung", lines[0]);
                Assert.StartsWith("Datum: ", lines[1]);
                // The dash line is as long as the longer of the title line and the date line.
                Assert.Equal(new string('-', Math.Max(lines[0].Length, lines[1].Length)), lines[2]);
                // A blank line separates the header from the logged lines.
                Assert.Equal(new[] { "", "Start", "  Haltung 1", "\t\tHaltung 2", "Ende" }, lines.Skip(3));
                Assert.True(log.HasContent);
                log.Clear();
                Assert.False(log.HasContent);
                Assert.Equal("", log.GetLogContent());
            }
        }
    }
}
