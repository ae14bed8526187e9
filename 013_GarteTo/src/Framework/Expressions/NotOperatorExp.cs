/*
 * Evaluates logical NOT. It converts the single operand to bool and returns the inverse.
 */
namespace GarteTo.Framework.Expressions
{
    /// <summary>
    /// Represents the expression "NOT".
    /// </summary>
    [ExcludeDocumentation]
    [System.Runtime.InteropServices.ComVisible(true)]
    public class NotOperatorExp : UnaryOperatorExp
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NotOperatorExp"/> class.
        /// </summary>
        /// <param name="arg">Argument.</param>
        public NotOperatorExp(AtomExp arg) : base(arg)
        { 
        }

        /// <summary>
        /// Gets the results of the calculating expression.
        /// </summary>
        /// <param name="site">An instance of the <see cref="IExpressionSite"/> interface.</param>
        /// <returns>Results of the calcualating expression.</returns>
        public override object Evaluate(IExpressionSite site)
        {
            // A missing operand is rejected before evaluation, so the error comes from the
            // expression builder rather than from a null dereference.
            if (Arg == null)
            {
                throw ExpressionExceptionBuilder.ValueCanNotBeNull();
            }

            // The operand result goes through CastType to bool, so non-bool values depend on that
            // conversion; for example, a true result becomes false.
            bool b = (bool)CastType(Arg.Evaluate(site), typeof(bool));

            return !b;
        }
    }
}
