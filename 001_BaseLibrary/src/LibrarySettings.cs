/*
 * Holds a process-wide debug flag that starts as true and stays writable.
 */
namespace BaseLibrary
{
    public static class LibrarySettings
    {
        static LibrarySettings() {
            DebugMode = true;
        }

        public static bool DebugMode { get; set; }
    }
}
