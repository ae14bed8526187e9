using System.Runtime.InteropServices;

namespace GarteTo.Framework.Expressions
{
	/// <summary>
	/// Represents an operator with two arguments.
	/// </summary>
	[ExcludeDocumentation]
	[ComVisible(true)]
	public abstract class OperatorExp : AtomExp
	{
		AtomExp arg1;
		AtomExp arg2;

		public OperatorExp(AtomExp arg1, AtomExp arg2)
		{
			this.arg1 = arg1;
			this.arg2 = arg2;
		}

		public AtomExp Arg1 { get { return arg1; } }

		public AtomExp Arg2 { get { return arg2; } }

		/// <summary>
		/// Evaluates both arguments as doubles.
		/// </summary>
		protected void EvaluateDoubles(IExpressionSite site, out double d1, out double d2)
		{
			if(Arg1 == null || Arg2 == null)
				throw ExpressionExceptionBuilder.ValueCanNotBeNull();
			d1 = (double)CastType(Arg1.Evaluate(site), typeof(double));
			d2 = (double)CastType(Arg2.Evaluate(site), typeof(double));
		}
	}

	[ExcludeDocumentation]
	[ComVisible(true)]
	public class MinusOperatorExp : OperatorExp
	{
		public MinusOperatorExp(AtomExp arg1, AtomExp arg2) : base(arg1, arg2) { }

		public override object Evaluate(IExpressionSite site)
		{
			if(Arg1 == null || Arg2 == null)
				throw ExpressionExceptionBuilder.ValueCanNotBeNull();
			object val1 = Arg1.Evaluate(site);
			object val2 = Arg2.Evaluate(site);
			if(val1 is GarteTo.Framework.Drawing.Vector && val2 is GarteTo.Framework.Drawing.Vector)
				return (GarteTo.Framework.Drawing.Vector)val1 - (GarteTo.Framework.Drawing.Vector)val2;
			return (double)CastType(val1, typeof(double)) - (double)CastType(val2, typeof(double));
		}
	}

	[ExcludeDocumentation]
	[ComVisible(true)]
	public class DivideOperatorExp : OperatorExp
	{
		public DivideOperatorExp(AtomExp arg1, AtomExp arg2) : base(arg1, arg2) { }

		public override object Evaluate(IExpressionSite site)
		{
			if(Arg1 == null || Arg2 == null)
				throw ExpressionExceptionBuilder.ValueCanNotBeNull();
			object val1 = Arg1.Evaluate(site);
			double d2 = (double)CastType(Arg2.Evaluate(site), typeof(double));
			if(val1 is GarteTo.Framework.Drawing.Vector)
				return (GarteTo.Framework.Drawing.Vector)val1 / d2;
			return (double)CastType(val1, typeof(double)) / d2;
		}
	}

	[ExcludeDocumentation]
	[ComVisible(true)]
	public class NotEqualsOperatorExp : OperatorExp
	{
		public NotEqualsOperatorExp(AtomExp arg1, AtomExp arg2) : base(arg1, arg2) { }

		public override object Evaluate(IExpressionSite site)
		{
			return !Equals(this.Arg1.Evaluate(site), this.Arg2.Evaluate(site));
		}
	}

	[ExcludeDocumentation]
	[ComVisible(true)]
	public class LessOperatorExp : OperatorExp
	{
		public LessOperatorExp(AtomExp arg1, AtomExp arg2) : base(arg1, arg2) { }

		public override object Evaluate(IExpressionSite site)
		{
			double lhs, rhs;
			EvaluateDoubles(site, out lhs, out rhs);
			return lhs < rhs;
		}
	}

	[ExcludeDocumentation]
	[ComVisible(true)]
	public class GreaterEqualsOperatorExp : OperatorExp
	{
		public GreaterEqualsOperatorExp(AtomExp arg1, AtomExp arg2) : base(arg1, arg2) { }

		public override object Evaluate(IExpressionSite site)
		{
			double lhs, rhs;
			EvaluateDoubles(site, out lhs, out rhs);
			return lhs >= rhs;
		}
	}

	[ExcludeDocumentation]
	[ComVisible(true)]
	public class AndOperatorExp : OperatorExp
	{
		public AndOperatorExp(AtomExp arg1, AtomExp arg2) : base(arg1, arg2) { }

		public override object Evaluate(IExpressionSite site)
		{
			if(Arg1 == null || Arg2 == null)
				throw ExpressionExceptionBuilder.ValueCanNotBeNull();
			return (bool)CastType(Arg1.Evaluate(site), typeof(bool)) & (bool)CastType(Arg2.Evaluate(site), typeof(bool));
		}
	}

	[ExcludeDocumentation]
	[ComVisible(true)]
	public class OrOperatorExp : OperatorExp
	{
		public OrOperatorExp(AtomExp arg1, AtomExp arg2) : base(arg1, arg2) { }

		public override object Evaluate(IExpressionSite site)
		{
			if(Arg1 == null || Arg2 == null)
				throw ExpressionExceptionBuilder.ValueCanNotBeNull();
			return (bool)CastType(Arg1.Evaluate(site), typeof(bool)) | (bool)CastType(Arg2.Evaluate(site), typeof(bool));
		}
	}

	/// <summary>
	/// Represents the unary "-".
	/// </summary>
	[ExcludeDocumentation]
	[ComVisible(true)]
	public class UnaryMinusOperatorExp : UnaryOperatorExp
	{
		public UnaryMinusOperatorExp(AtomExp arg) : base(arg) { }

		public override object Evaluate(IExpressionSite site)
		{
			if(Arg == null)
				throw ExpressionExceptionBuilder.ValueCanNotBeNull();
			object val = Arg.Evaluate(site);
			if(val is GarteTo.Framework.Drawing.Vector)
				return -1 * (GarteTo.Framework.Drawing.Vector)val;
			return -(double)CastType(val, typeof(double));
		}
	}
}
