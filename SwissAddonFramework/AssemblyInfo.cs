using System.Reflection;

// Global.FrameworkVersion is this version; modules read its first four characters as a number
// (005 needs 4.5 or later).
[assembly: AssemblyVersion("4.50.0.0")]
