using System.Runtime.InteropServices;

namespace GarteTo.Framework.Expressions
{
	/// <summary>
	/// Represents the operator that has only one argument.
	/// </summary>
	[ExcludeDocumentation]
	[ComVisible(true)]
	public abstract class UnaryOperatorExp: AtomExp
	{
		/// <summary>
		/// Set only by the constructor; the constructor does not check for null.
		/// </summary>
		AtomExp arg;

		/// <summary>
		/// Creates a new unary operator.
		/// </summary>
		public UnaryOperatorExp(AtomExp arg)
		{
			this.arg = arg;
		}

		/// <summary>
		/// Returns the operator's argument.
		/// </summary>
		public AtomExp Arg { get { return arg; } }
	}
}
