using System.Runtime.CompilerServices;

// The suite's tests reach the search module's internal classes.
[assembly: InternalsVisibleTo("Tests")]
