using System;
using System.Runtime.InteropServices;
using GarteTo.Framework.Utilities;

namespace GarteTo.Framework.Expressions
{
	/// <summary>
	/// Base of every node of a parsed expression.
	/// </summary>
	[ExcludeDocumentation]
	[ComVisible(true)]
	public abstract class AtomExp
	{
		/// <summary>
		/// Evaluates the node in the given site.
		/// </summary>
		public abstract object Evaluate(IExpressionSite site);

		/// <summary>
		/// Casts a value to the type an operator needs; a value that cannot be cast throws.
		/// </summary>
		public static object CastType(object value, Type destinationType)
		{
			if(value == null){
				if(destinationType.IsValueType)
					throw ExpressionExceptionBuilder.CanNotConvertNull(destinationType);
				return null;
			}
			object result = TypeUtilities.CastType(value, destinationType);
			if(result == null)
				throw ExpressionExceptionBuilder.CanNotConvert(value.GetType(), destinationType);
			return result;
		}
	}
}
