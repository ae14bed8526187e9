using System.Runtime.CompilerServices;

// The module's classes are internal; the test assembly checks its installer, rules and constants.
[assembly: InternalsVisibleTo("Tests")]
