/*
 * Checks how ProjectZipper packs a project database together with its linked reference and address
 * databases and a drawing file of the same base name. It also checks how DirectoryTools.GetFiles
 * walks a folder tree. Entries returns a zip's entry names sorted, so the assertions do not depend
 * on the order in which files were added.
 */
using System.IO;
using System.IO.Compression;
using System.Linq;
using BaseLibrary.IO;
using BaseLibrary.ProjectClasses;
using Xunit;

namespace Tests.Projects
{
    public class ZipProjectTests
    {
        private static string[] Entries(string zip)
        {
            using (ZipArchive archive = ZipFile.OpenRead(zip))
            {
                return archive.Entries.Select(e => e.FullName).OrderBy(n => n).ToArray();
            }
        }

        [Fact]
        public void ZipsTheProjectWithItsLinkedDatabasesAndDrawingBesideIt()
        {
            string dir = TestFiles.NewDirectory();
            // Both linked databases are created in the project's own folder.
            string path = ProjectFiles.NewProjectDb(dir, ProjectFiles.NewReferenceDb(dir), ProjectFiles.NewAddressDb(dir));
            File.WriteAllText(Path.Combine(dir, "Projekt.dwg"), "Zeichnung");

            string zip = new ProjectZipper().Zip(path);

            // Without a target path, the zip goes beside the project, with the project's base name
            // and a .zip extension.
            Assert.Equal(Path.Combine(dir, "Projekt.zip"), zip);
            // Entries hold bare file names, with no folder part.
            Assert.Equal(new[] { "Projekt.dwg", "Projekt.rdbs", "ProjektAdr.mdbs", "ProjektRef.mdbs" }, Entries(zip));
        }

        [Fact]
        public void LeavesOutWhatIsSwitchedOffOrMissingAndReplacesAnOldZip()
        {
            string dir = TestFiles.NewDirectory();
            // The reference path names a file that is never created, so it is missing when
            // zipping.
            string path = ProjectFiles.NewProjectDb(dir, Path.Combine(dir, "WegRef.mdbs"), ProjectFiles.NewAddressDb(dir));
            File.WriteAllText(Path.Combine(dir, "Projekt.dwg"), "Zeichnung");
            string zip = Path.Combine(dir, "Ziel.zip");
            File.WriteAllText(zip, "alt");

            // The missing reference database is left out without error, and the old text file at
            // the target is replaced by an archive that Entries can open.
            new ProjectZipper { IncludeDWG = false }.Zip(path, zip);
            Assert.Equal(new[] { "Projekt.rdbs", "ProjektAdr.mdbs" }, Entries(zip));

            new ProjectZipper { IncludeAddressDatabase = false, IncludeReferenceDatabase = false }.Zip(path, zip);
            // Each call builds the archive anew, so the drawing left out before is back and the
            // databases switched off are gone.
            Assert.Equal(new[] { "Projekt.dwg", "Projekt.rdbs" }, Entries(zip));
        }

        [Fact]
        public void ListsFilesDepthFirstWithoutHiddenFolders()
        {
            string dir = TestFiles.NewDirectory();
            // One matching file at the top level, one in a subfolder, one in a folder whose name
            // starts with a dot, and one with another extension.
            foreach (string file in new[] { "a.rdbs", "b.txt", Path.Combine("sub", "c.rdbs"), Path.Combine(".versteckt", "d.rdbs") })
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(dir, file)));
                File.WriteAllText(Path.Combine(dir, file), "");
            }

            // The top-level match comes before the subfolder's, and the dot folder is not
            // searched.
            Assert.Equal(new[] { Path.Combine(dir, "a.rdbs"), Path.Combine(dir, "sub", "c.rdbs") }, DirectoryTools.GetFiles(dir, "*.rdbs"));
        }
    }
}
