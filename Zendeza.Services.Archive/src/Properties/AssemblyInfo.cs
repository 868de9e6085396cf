using System.Runtime.CompilerServices;

// The tests reach TransferManager, which is internal.
[assembly: InternalsVisibleTo("Zendeza.Tests")]
