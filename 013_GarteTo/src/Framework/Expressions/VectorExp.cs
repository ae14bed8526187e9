/*
 * Builds a Vector from two sub-expressions. Evaluate checks that both operands exist, evaluates
 * the first and then the second against the same site, converts each result to double through
 * CastType, and uses them as the vector's two components.
 */
using System.Runtime.InteropServices;
using GarteTo.Framework.Drawing;

namespace GarteTo.Framework.Expressions
{
	/// <summary>
	/// Summary description for VectorExp.
	/// </summary>
    [ExcludeDocumentation]
    [ComVisible(true)]
    public class VectorExp : OperatorExp
    {

        public VectorExp(AtomExp arg1, AtomExp arg2) : base(arg1, arg2)
        {
        }

        // Evaluates the expression using certain site.
        public override object Evaluate(IExpressionSite site)
        {
            // Both operands are required, and a missing one raises the builder's exception before
            // either is evaluated.
            if (this.Arg1 == null || this.Arg2 == null)
            {
                throw ExpressionExceptionBuilder.ValueCanNotBeNull();
            }
            object objArg1 = this.Arg1.Evaluate(site);
            object objArg2 = this.Arg2.Evaluate(site);
            // cast to reserved types
            double arg1 = (double)CastType(objArg1, typeof(double));
            double arg2 = (double)CastType(objArg2, typeof(double));
            
            return new Vector(arg1, arg2);
        }
    }
}
