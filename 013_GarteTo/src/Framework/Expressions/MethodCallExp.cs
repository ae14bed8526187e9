using System;
using System.Reflection;
using System.Runtime.InteropServices;


namespace GarteTo.Framework.Expressions
{
	/// <summary>
	/// Represents a call of a method.
	/// </summary>
	[ExcludeDocumentation]
	[ComVisible(true)]
	public class MethodCallExp : AtomExp
	{
		private AtomExp expression;
		private string methodName;
		private AtomExp[] arguments;

		/// <summary>
		/// Constructs the object.
		/// </summary>
		/// <param name="expression">The object from which a method is called.</param>
		/// <param name="methodName">The name of the method.</param>
		/// <param name="arguments">Actual parameters to pass to the method.</param>
		public MethodCallExp(AtomExp expression, string methodName, params AtomExp[] arguments){
			this.expression = expression;
			this.methodName = methodName;
			this.arguments = arguments;
		}

		/// <summary>
		/// The object from which a method is called.
		/// </summary>
		public AtomExp Expression{
			get{return this.expression;}
		}

		/// <summary>
		/// Name of the method.
		/// </summary>
		public string MethodName{
			get{return this.methodName;}
		}

		/// <summary>
		/// Actual parameters to pass to the method.
		/// </summary>
		public AtomExp[] Arguments{
			get{return this.arguments;}
		}

		/// <summary>
		/// Evaluates the expression represented by the object.
		/// </summary>
		/// <param name="site">Context in which the expression is evaluated.</param>
		/// <returns>Value of the evaluated expression.</returns>
		public override object Evaluate(IExpressionSite site){
			// Without a target expression the result is null. Otherwise a public instance or
			// static method is looked up by name on the target's runtime type, each argument is
			// cast to its parameter type, and an exception thrown by the call yields null.
			object res = (object)null;
			if(this.Expression != null){
				object exp = this.Expression.Evaluate(site);
				Type t = exp.GetType();
				object[] args = new object[this.Arguments.Length];
				MethodInfo mi = null;
				try{
					// Overloads sharing the name make GetMethod ambiguous and are reported as
					// such, so a call cannot pick among them by argument count.
					mi = t.GetMethod(this.MethodName, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public);
				}catch{
					throw ExpressionExceptionBuilder.AmbiguousMatchFound(this.MethodName);
				}
				if(mi != null) {
					ParameterInfo[] par = mi.GetParameters();
					// Arguments are evaluated only after the method is found, in parameter order.
					// Arguments beyond the parameter count are never evaluated.
					for(int i = 0; i < par.Length; i++){
						args[i] = CastType(this.Arguments[i].Evaluate(site), par[i].ParameterType);
					}
					try{
						res = mi.Invoke(exp, args);
					}catch{
						res = (object)null;
					}
				}else {
					throw ExpressionExceptionBuilder.MethodNotFound(this.MethodName);
				}
			}
			return res;
		}
	}
}
