/*
 * Evaluates the string concatenation operator "&" by turning both operand results into strings and
 * joining them.
 */
using System;

namespace GarteTo.Framework.Expressions
{
    /// <summary>
    /// Represents the operator String concatenation "&amp;".
    /// </summary>
    [ExcludeDocumentation]
    [System.Runtime.InteropServices.ComVisible(true)]
    public class ConcatOperatorExp : OperatorExp
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ConcatOperatorExp"/> class.
        /// </summary>
        /// <param name="arg1">Argument #1.</param>
        /// <param name="arg2">Argument #2.</param>
        public ConcatOperatorExp(AtomExp arg1, AtomExp arg2) : base(arg1, arg2)
        {
        }

        /// <summary>
        /// Gets the results of the calculating expression.
        /// </summary>
        /// <param name="site">An instance of the <see cref="IExpressionSite"/> interface.</param>
        /// <returns>Results of the calcualating expression.</returns>
        public override object Evaluate(IExpressionSite site)
        {
            // Operands are evaluated left then right, so side effects of Arg1 happen first;
            // CastType does the conversion to string.
            string text1 = (string)CastType(Arg1.Evaluate(site), typeof(string));
            string text2 = (string)CastType(Arg2.Evaluate(site), typeof(string));
            // C# string addition treats a null operand as empty, so a null text yields just the
            // other side.
            return text1 + text2;
        }
    }
}
