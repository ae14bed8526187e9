using System.Runtime.InteropServices;

namespace GarteTo.Framework.Expressions
{
	/// <summary>
	/// The place an expression is evaluated in: it resolves names and functions.
	/// </summary>
	[ComVisible(true)]
	public interface IExpressionSite
	{
		IFunction GetFunction(string name);

		object GetObject(string name);
	}

	/// <summary>
	/// A function callable from an expression.
	/// </summary>
	[ComVisible(true)]
	public interface IFunction
	{
		object Evaluate(string name, params object[] prms);
	}

	/// <summary>
	/// The kinds of lexemes the scanner yields.
	/// </summary>
	[ExcludeDocumentation]
	[ComVisible(true)]
	public enum Token
	{
		ScanEnd,
		Identifier,
		Number,
		String,
		True,
		False,
		Null,
		Plus,
		Minus,
		Multiply,
		Divide,
		Mod,
		Concat,
		Less,
		LessEquals,
		Greater,
		GreaterEquals,
		Equals,
		NotEquals,
		And,
		Or,
		Not,
		OpeningRoundBracket,
		ClosingRoundBracket,
		OpeningSquareBracket,
		ClosingSquareBracket,
		Dot,
		Comma
	}

	/// <summary>
	/// A syntax error found while parsing, with its position in the text.
	/// </summary>
	[ExcludeDocumentation]
	[ComVisible(true)]
	public class InvalidSyntaxException : System.ApplicationException
	{
		private int position;

		public InvalidSyntaxException(string message, int position) : base(message)
		{
			this.position = position;
		}

		public int Position { get { return position; } }
	}
}
