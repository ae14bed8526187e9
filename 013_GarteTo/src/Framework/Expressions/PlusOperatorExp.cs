using GarteTo.Framework.Drawing;

namespace GarteTo.Framework.Expressions
{
	/// <summary>
	/// Represents the "+" operator.
	/// </summary>
	[ExcludeDocumentation]
	[System.Runtime.InteropServices.ComVisible(true)]
	public class PlusOperatorExp : OperatorExp
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PlusOperatorExp"/> class.
		/// </summary>
		/// <param name="arg1">The first argument expression.</param>
		/// <param name="arg2">The second argument expression.</param>
		public PlusOperatorExp(AtomExp arg1, AtomExp arg2)
			: base(arg1, arg2)
		{
		}

		/// <inheritdoc/>
		public override object Evaluate(IExpressionSite site)
		{
			// Checked before evaluating, so a missing operand fails before either side runs.
			if (Arg1 == null || Arg2 == null)
				throw (ExpressionExceptionBuilder.ValueCanNotBeNull());

			// Both operands are evaluated, Arg1 first, before their types are examined.
			object val1 = Arg1.Evaluate(site);
			object val2 = Arg2.Evaluate(site);

			// Exact type match, so only two Vector values add as vectors. Any other pair goes
			// through CastType to double, including a Vector with a number.
			if (val1.GetType() == typeof(Vector) && val2.GetType() == typeof(Vector))
			{
				Vector val1Converted = (Vector)CastType(val1, typeof(Vector));
				Vector val2Converted = (Vector)CastType(val2, typeof(Vector));

				return (val1Converted + val2Converted);
			}
			else
			{
                double d1 = (double)CastType(val1, typeof(double));
                double d2 = (double)CastType(val2, typeof(double));

                return (d1 + d2);
			}
		}
	}
}
