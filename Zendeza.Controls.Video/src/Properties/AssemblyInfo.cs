using System.Runtime.CompilerServices;

// The tests reach VideoInfoExtension (the segment lookup of the video panel), which is internal.
[assembly: InternalsVisibleTo("Zendeza.Tests")]
