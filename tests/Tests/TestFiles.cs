using System;
using System.IO;

namespace Tests
{
    /// <summary>
    /// A fresh folder below the system's temp folder for each test's files.
    /// </summary>
    internal static class TestFiles
    {
        public static string NewDirectory()
        {
            string dir = Path.Combine(Path.GetTempPath(), "BaseLibraryTests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }
    }
}
