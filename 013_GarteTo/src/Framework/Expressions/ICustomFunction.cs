using System.Runtime.InteropServices;

namespace GarteTo.Framework.Expressions
{
	/// <summary>
	/// A function an application adds to an instrument's expressions, with what the expression
	/// editor shows of it.
	/// </summary>
	[ComVisible(true)]
	public interface ICustomFunction : IFunction
	{
		int QuantityParameters { get; }

		string CustomDescription { get; }
	}
}
