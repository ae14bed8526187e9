using System.Runtime.InteropServices;

namespace GarteTo.Framework.Expressions
{
	/// <summary>
	/// A literal: number, string, true, false or null.
	/// </summary>
	[ExcludeDocumentation]
	[ComVisible(true)]
	public class ConstExp : AtomExp
	{
		private object value;

		public ConstExp(object value)
		{
			this.value = value;
		}

		public object Value { get { return value; } }

		public override object Evaluate(IExpressionSite site)
		{
			return value;
		}
	}

	/// <summary>
	/// A name looked up in the site.
	/// </summary>
	[ExcludeDocumentation]
	[ComVisible(true)]
	public class ObjectRefExp : AtomExp
	{
		private string objectName;

		public ObjectRefExp(string objectName)
		{
			this.objectName = objectName;
		}

		public string ObjectName { get { return objectName; } }

		public override object Evaluate(IExpressionSite site)
		{
			if(site == null)
				throw ExpressionExceptionBuilder.ObjectNotFound(objectName);
			return site.GetObject(objectName);
		}
	}

	/// <summary>
	/// A call of a function: the site's own functions first, then the built-in ones.
	/// </summary>
	[ExcludeDocumentation]
	[ComVisible(true)]
	public class FunctionCallExp : AtomExp
	{
		private string functionName;
		private AtomExp[] arguments;

		public FunctionCallExp(string functionName, params AtomExp[] arguments)
		{
			this.functionName = functionName;
			this.arguments = arguments;
		}

		public string FunctionName { get { return functionName; } }

		public AtomExp[] Arguments { get { return arguments; } }

		public override object Evaluate(IExpressionSite site)
		{
			IFunction function = site != null ? site.GetFunction(functionName) : null;
			if(function == null)
				function = BuiltInFunctions.GetFunction(functionName);
			if(function == null)
				throw ExpressionExceptionBuilder.FunctionNotFound(functionName);
			object[] values = new object[arguments.Length];
			for(int i = 0; i < arguments.Length; i++)
				values[i] = arguments[i].Evaluate(site);
			return function.Evaluate(functionName, values);
		}
	}
}
