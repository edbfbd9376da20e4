/*
 * Tests NameGenerator on the Name column of the Haltungen table. OpenWith creates a project and
 * inserts the given names, and HaltungNames hands the generator fixed DefaultNameSettings.
 */
using BaseLibrary.GlobalEnums;
using BaseLibrary.NameGeneration;
using BaseLibrary.ProjectClasses;
using Xunit;

namespace Tests.Projects
{
    public class NameGeneratorTests
    {
        /// <summary>
        /// Takes its settings from the test instead of from the project, through the
        /// GetDefaultNameSettings override.
        /// </summary>
        private class HaltungNames : NameGenerator
        {
            private readonly DefaultNameSettings settings;

            public HaltungNames(Project project, DefaultNameSettings settings) : base(project, "Haltungen", "Name")
            {
                this.settings = settings;
            }

            protected override DefaultNameSettings GetDefaultNameSettings()
            {
                return settings;
            }
        }

        private static Project OpenWith(params string[] names)
        {
            string path = ProjectFiles.NewProjectDb(TestFiles.NewDirectory());
            Project project = new SQLiteProjectManager().OpenProjectUnsafe<SewerProjectSettings>(path, LisyProjectType.Sewage, DependencyDatabases.None);
            foreach (string name in names)
            {
                using (var cmd = project.ProjectDb.CreateCommand("INSERT INTO Haltungen VALUES (@n)"))
                {
                    cmd.Parameters.Add(project.ProjectDb.CreateParameter("@n", name));
                    cmd.ExecuteNonQuery();
                }
            }
            return project;
        }

        [Fact]
        public void ContinuesAfterTheHighestStoredNumber()
        {
            using (Project project = OpenWith("H001", "H007", "X050"))
            {
                // X050 lacks prefix H and is ignored. The highest match is H007, so the first name
                // is H008. The second call gives H009 although H008 was never stored, so the
                // generator carries on from its own last result.
                var names = new HaltungNames(project, new DefaultNameSettings { PrefixText = "H" });
                Assert.Equal("H008", names.GetNextName());
                Assert.Equal("H009", names.GetNextName());
            }
        }

        [Fact]
        public void MatchesPrefixPostfixAndAtLeastTheDigitCountAndStartsAtTheStartValue()
        {
            using (Project project = OpenWith("K'003-a", "k'004-A", "K'12-a", "K'0100-a", "K'020-b"))
            {
                // K'020-b has another postfix and does not count. Of the matching names, K'0100-a
                // is highest at 100, and adding Interval 10 gives K'110-a.
                var settings = new DefaultNameSettings { PrefixText = "K'", PostfixText = "-a", Interval = 10 };
                Assert.Equal("K'110-a", new HaltungNames(project, settings).GetNextName());

                // No stored name starts with Z, so the count starts at StartValue 995. Adding
                // Interval 5 gives 1000, which has four digits although NumDigits is 2, so
                // NumDigits acts as a minimum width only.
                var fresh = new HaltungNames(project, new DefaultNameSettings { PrefixText = "Z", StartValue = 995, Interval = 5, NumDigits = 2 });
                Assert.Equal("Z995", fresh.GetNextName());
                Assert.Equal("Z1000", fresh.GetNextName());
            }
        }
    }
}
