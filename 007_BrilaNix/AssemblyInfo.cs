using System.Runtime.CompilerServices;

// The UDT handler's classes are internal; the test assembly checks its schema installation.
[assembly: InternalsVisibleTo("Tests")]
