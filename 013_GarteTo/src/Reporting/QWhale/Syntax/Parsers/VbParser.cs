using global::QWhale.Syntax.Parsers;

namespace GarteTo.Reporting.QWhale.Syntax.Parsers
{
	/// <summary>
	/// The VB.NET parser of report scripts: the engine's VB parser with the report's completion
	/// repository (VbScriptRepository), which lists the members the report parsers add for code
	/// completion and the members of nested types.
	/// </summary>
	public class VbParser : global::QWhale.Syntax.Parsers.VbParser
	{
		protected override ReflectionRepository CreateRepository()
		{
			return new VbScriptRepository(false, SyntaxTree);
		}
	}
}
