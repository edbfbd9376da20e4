/*
 * Runs the README usage example against a fresh project database and captures what it prints by
 * pointing Console.Out at a StringWriter. The example gets a manager for the file from
 * ProjectManagerFactory, opens the file as a sewer project and prints the Projektbezeichnung of
 * each tabParaProjekt row.
 */
using System;
using System.Data;
using System.IO;
using BaseLibrary.Database;
using BaseLibrary.GlobalEnums;
using BaseLibrary.ProjectClasses;
using Xunit;

namespace Tests.Projects
{
    public class ReadmeExampleTests
    {
        [Fact]
        public void ReadmeExampleOpensAProjectAndReadsATable()
        {
            string projectFile = ProjectFiles.NewProjectDb(TestFiles.NewDirectory());
            TextWriter console = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                // The README's example, as it stands there.
                ProjectManager manager = ProjectManagerFactory.Create(projectFile);
                using (Project project = manager.OpenProjectUnsafe<SewerProjectSettings>(projectFile,
                           LisyProjectType.Sewage, DependencyDatabases.None))
                using (DbResult result = project.ProjectDb.Select("SELECT * FROM tabParaProjekt"))
                {
                    foreach (DataRow row in result.DataSet.Tables[0].Rows)
                        Console.WriteLine(row["Projektbezeichnung"]);
                }
            }
            finally
            {
                // Restored in finally, so a failing example does not leave later output going into
                // the captured writer.
                Console.SetOut(console);
            }

            // A fresh project database has exactly one parameter row, named "Kanal".
            Assert.Equal("Kanal" + Environment.NewLine, output.ToString());
        }
    }
}
