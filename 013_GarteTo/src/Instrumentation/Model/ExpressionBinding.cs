/*
 * Pairs a property name with an expression string and evaluates that string on demand. The string
 * is parsed lazily and the parsed form is cached until the text changes. Both strings start empty
 * and are serialized, and Evaluate returns null whenever the parsed expression reports itself
 * invalid.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Expressions;
using GarteTo.Framework.Geometry;
using GarteTo.Framework.Model;
using GarteTo.Instrumentation.Model.Design;
using Point=GarteTo.Framework.Drawing.Vector;
using GarteTo.Framework.Licensing;
using GarteTo.Framework.Serialization;

namespace GarteTo.Instrumentation.Model
{
	/// <exclude />
	[GarteTo.Framework.ExcludeDocumentation]
	[Editor(typeof (ExpressionBindingEditor), typeof (UITypeEditor))]
	[System.Runtime.InteropServices.ComVisible(true)]
	public class ExpressionBinding
	{
		/// <summary>
		/// Cached parse of the expression text; null means Evaluate must rebuild it on its next
		/// call.
		/// </summary>
		private Expression parsedExpression;
		private string propertyName = String.Empty;
		private string expression = String.Empty;

		/// <exclude />
		public ExpressionBinding()
		{
		}

		/// <exclude />
		public ExpressionBinding(string propertyName, string expression)
		{
			PropertyName = propertyName;
			Expression = expression;
		}

		/// <exclude />
		[DefaultValue("")]
		[XSerializable]
		public string PropertyName
		{
			get { return propertyName; }
			set { propertyName = value; }
		}

		/// <exclude />
		[XSerializable]
		[DefaultValue("")]
		public string Expression
		{
			get { return expression; }
			set
			{
				if (expression != value)
				{
					expression = value;
					// Dropping the cache makes Evaluate reparse the new text; assigning identical
					// text keeps the existing parse.
					parsedExpression = null;
				}
			}
		}

		/// <exclude />
		public object Evaluate(Type type, IExpressionSite site)
		{
			if (parsedExpression == null)
				parsedExpression = new Expression(Expression);
			// Invalid text yields null rather than a value, so callers must handle a null result.
			return parsedExpression.IsValid ? parsedExpression.Evaluate(type, site) : null;
		}
	}
}
