using System.Runtime.InteropServices;

using GarteTo.Framework.Drawing;

namespace GarteTo.Framework.Expressions
{
	/// <summary>
	/// Represents the operator *.
	/// </summary>
	/// <remarks>
	/// Sing * can calculat double * double and Vector * double.
	/// </remarks>
	[ExcludeDocumentation]
	[ComVisible(true)]
	public class MultiplyOperatorExp: OperatorExp
	{
		/// <summary>
		/// Creates a new multiply operator.
		/// </summary>
		public MultiplyOperatorExp(AtomExp arg1, AtomExp arg2): base(arg1, arg2)
		{
		}
		/// <summary>
		/// Evaluates the value of operator with the specified context.
		/// </summary>
		public override object Evaluate(IExpressionSite site)
		{
			// Both arguments must exist before either is evaluated.
			if (Arg1 == null || Arg2 == null)
				throw ExpressionExceptionBuilder.ValueCanNotBeNull();

			object q1 = Arg1.Evaluate(site);
			object q2 = Arg2.Evaluate(site);
			
			// An exact type check: only a Vector on the left takes the vector branch. Vector on
			// the right goes to the numeric branch and must cast to double. A null left value
			// throws here.
			if (q1.GetType() == typeof(Vector))
			{
				Vector v = (Vector)AtomExp.CastType(q1, typeof(Vector));
				double f = (double)AtomExp.CastType(q2, typeof(double));
				return v * f;
			}
			else
			{
				double f1 = (double)AtomExp.CastType(q1, typeof(double));
				double f2 = (double)AtomExp.CastType(q2, typeof(double));
				return f1 * f2;
			}
		}
	}
}
