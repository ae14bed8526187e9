/*
 * Evaluates target.Name by evaluating the target and reading its public property of that name by
 * reflection. When no such property is found, it asks the site for an object named by joining the
 * preceding identifier and this name with a dot.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace GarteTo.Framework.Expressions
{
	[ExcludeDocumentation]
	[ComVisible(true)]
	public class PropertyRefExp : AtomExp
	{
		private AtomExp expression;
		private string propertyName;
		public PropertyRefExp(AtomExp expression, string propertyName){
			this.expression = expression;
			this.propertyName = propertyName;
		}
		
		public AtomExp Expression{
			get{
				return expression;
			}
		}
		
		public string PropertyName{
			get{
				return propertyName;
			}
		}
		
		public override object Evaluate(IExpressionSite site){
			object res = (object)null;
			PropertyInfo prop = null;
			if(this.Expression != null){
				object obj = this.Expression.Evaluate(site);
				if(obj == null){
					throw ExpressionExceptionBuilder.ValueCanNotBeNull();
				}

				Type t = obj.GetType();
				try{
					prop = t.GetProperty(this.PropertyName);
				}catch{
					throw ExpressionExceptionBuilder.AmbiguousMatchFound(this.PropertyName);
				}
				try{
					if(prop != null)
						res = prop.GetValue(obj, null);
				}catch{
					throw ExpressionExceptionBuilder.CanNotGetPropertyValue(this.PropertyName);
				}
			}

			// Only the last name before the dot is used: for x.y.z with no property z on the value
			// of x.y, the site is asked for "y.z". Any other kind of target throws
			// PropertyNotFound.
			if(prop == null){//trying to get an object from the site by its qualified name
				string objName = String.Empty;
				if(this.Expression is ObjectRefExp){
					objName = ((ObjectRefExp)this.Expression).ObjectName;
					res = site.GetObject(objName+"."+this.PropertyName);
				}else if(this.Expression is PropertyRefExp){
					objName = ((PropertyRefExp)this.Expression).PropertyName;
					res = site.GetObject(objName+"."+this.PropertyName);
				}else{
					throw ExpressionExceptionBuilder.PropertyNotFound(this.PropertyName);
				}
				
			}
			return res;
		}
	}
}
