namespace GarteTo.Reporting.DOM.Design
{
	/// <summary>
	/// What a script text holds, as ScriptParser parses it: a binding expression, the statements of
	/// an event script (a method body) or the common script (members of the report's class).
	/// </summary>
	public enum ScriptParserType
	{
		Expression,
		MethodBody,
		ClassBody
	}
}
