using System.Runtime.CompilerServices;

// The tests run the export dialogs' ProcessTask (what CommandProcess runs once the file is chosen), which is internal.
[assembly: InternalsVisibleTo("Zendeza.Tests")]
