using System.Runtime.CompilerServices;

// The report script compiler references only assemblies with a version (ScriptGenerator.AddReference).
[assembly: System.Reflection.AssemblyVersion("1.0.0.0")]

// The engine's parts were one assembly: gauges, charts and reports use framework types that
// are internal (e.g. MultiGradientSphericalFill). The test assembly checks the bar-code
// encoders and writers, which the engine keeps internal.
[assembly: InternalsVisibleTo("GarteTo.Instrumentation")]
[assembly: InternalsVisibleTo("GarteTo.Reporting")]
[assembly: InternalsVisibleTo("Tests")]
