using System.Reflection;

// The report script compiler references only loaded assemblies that carry a version
// (Rendering/ScriptGenerator.cs AddReference), so the engine's assemblies need one.
[assembly: AssemblyVersion("1.0.0.0")]

// The tests drive the designer surface through its view controller and the wizards' forms.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]
