/*
 * Two binary comparison expressions. Each checks that both operands are present, evaluates the
 * left and then the right operand against the same site, converts each to double through CastType
 * and returns the comparison as a boxed bool.
 */
using System.Runtime.InteropServices;

namespace GarteTo.Framework.Expressions
{
	/// <summary>
	/// Less equals ('<= ') operation.
	/// </summary>
	[ExcludeDocumentation]
	[ComVisible(true)]
	public class LessEqualsOperatorExp : OperatorExp
	{
		public LessEqualsOperatorExp(AtomExp arg1, AtomExp arg2):base(arg1, arg2){
		}
	
		public override object Evaluate(IExpressionSite site){
			// The check is on the operand expressions, not their values; a missing operand throws
			// before either side is evaluated.
			if(this.Arg1 == null || this.Arg2 == null){throw ExpressionExceptionBuilder.ValueCanNotBeNull();}
			double lhs = (double)CastType(this.Arg1.Evaluate(site), typeof(double));
			double rhs = (double)CastType(this.Arg2.Evaluate(site), typeof(double));
			return lhs <= rhs;
		}
	}

	/// <summary>
	/// Greater than ('> ') operation.
	/// </summary>
	[ExcludeDocumentation]
	[ComVisible(true)]
	public class GreaterOperatorExp : OperatorExp
	{
		public GreaterOperatorExp(AtomExp arg1, AtomExp arg2):base(arg1, arg2){
		}
	
		public override object Evaluate(IExpressionSite site){
			if(this.Arg1 == null || this.Arg2 == null){throw ExpressionExceptionBuilder.ValueCanNotBeNull();}
			double lhs = (double)CastType(this.Arg1.Evaluate(site), typeof(double));
			double rhs = (double)CastType(this.Arg2.Evaluate(site), typeof(double));
			return lhs > rhs;
		}
	}
}
