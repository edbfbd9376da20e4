using System.Runtime.CompilerServices;

// The test project reaches the library's internal classes (trackers, resources, dialogs).
[assembly: InternalsVisibleTo("Tests")]
