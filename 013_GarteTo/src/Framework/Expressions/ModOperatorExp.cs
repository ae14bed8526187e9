/*
 * Evaluates both operands against the site, converts each to double and returns the floating-point
 * remainder.
 */
using System;

namespace GarteTo.Framework.Expressions
{
	/// <summary>
	/// Operator MOD.
	/// </summary>
	[ExcludeDocumentation]
	[System.Runtime.InteropServices.ComVisible(true)]
	public class ModOperatorExp: OperatorExp
	{
		public ModOperatorExp(AtomExp arg1, AtomExp arg2): base(arg1, arg2){}

		public override object Evaluate(IExpressionSite site)
		{
			// Both operands must be present. If either is missing, this throws before anything is
			// evaluated.
			if(Arg1 == null || Arg2 == null)
				throw ExpressionExceptionBuilder.ValueCanNotBeNull();
			
			object res1 = Arg1.Evaluate(site);
			object res2 = Arg2.Evaluate(site);

			double arg1 = (double)CastType(res1, typeof(System.Double));
			double arg2 = (double)CastType(res2, typeof(System.Double));
			
			// C# % on doubles keeps the dividend's sign, so -7 % 3 gives -1. A divisor of 0 gives
			// NaN rather than an exception.
			return arg1 % arg2;
		}
	}
}
