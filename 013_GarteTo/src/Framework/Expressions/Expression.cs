using System;
using System.Runtime.InteropServices;

namespace GarteTo.Framework.Expressions
{
	/// <summary>
	/// An expression text parsed once and evaluated against a site as often as needed.
	/// </summary>
	[ExcludeDocumentation]
	[ComVisible(true)]
	public class Expression
	{
		private string text;
		private AtomExp root;
		private Exception error;

		public Expression(string text)
		{
			this.text = text == null ? string.Empty : text;
			try
			{
				this.root = new Parser().Parse(this.text);
			}
			catch (Exception e)
			{
				this.error = e;
			}
		}

		public string Text
		{
			get { return text; }
		}

		public bool IsValid
		{
			get { return root != null; }
		}

		/// <summary>
		/// The parse error of an invalid expression, else null.
		/// </summary>
		public Exception Error
		{
			get { return error; }
		}

		public object Evaluate(IExpressionSite site)
		{
			if (root == null)
				throw error;
			return root.Evaluate(site);
		}

		public object Evaluate(Type resultType, IExpressionSite site)
		{
			object value = Evaluate(site);
			if (resultType == null || resultType == typeof(object))
				return value;
			return AtomExp.CastType(value, resultType);
		}

		public override string ToString()
		{
			return text;
		}
	}
}
