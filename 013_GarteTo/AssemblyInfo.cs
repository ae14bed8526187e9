using System.Runtime.CompilerServices;

// The test assembly checks the bar-code encoders and writers, which the engine keeps internal.
[assembly: InternalsVisibleTo("Tests")]
