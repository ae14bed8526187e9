using System.Runtime.CompilerServices;

// The suite's tests (assembly Tests) reach the module's internal classes.
[assembly: InternalsVisibleTo("Tests")]
