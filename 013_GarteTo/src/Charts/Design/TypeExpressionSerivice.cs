/*
 * Supplies the expression editor with data drawn from one System.Type. The data source fields are
 * the names of its public properties, while the custom function, environment and context lists are
 * always empty. It also serves as its own service provider, answering only requests for
 * IExpressionDataService.
 */
namespace GarteTo.Charts.Design {

	/// <exclude/>
	[System.Runtime.InteropServices.ComVisible( true )]
	public class TypeExpressionSerivice : GarteTo.Framework.Expressions.Design.IExpressionDataService, System.IServiceProvider {

		private System.Type type;

		private System.Type Type {
			get {
				return type;
			}
		}

		/// <exclude/>
		public TypeExpressionSerivice( System.Type type ) {
			this.type = type;
		}

		/// <exclude/>
		public GarteTo.Framework.Expressions.Design.ExpressionDataTreeNodeCollection GetCustomFuntions() {
			return new GarteTo.Framework.Expressions.Design.ExpressionDataTreeNodeCollection();
		}

		/// <exclude/>
		public GarteTo.Framework.Expressions.Design.ExpressionDataTreeNodeCollection GetDataSourceFields() {
			GarteTo.Framework.Expressions.Design.ExpressionDataTreeNodeCollection ret = new GarteTo.Framework.Expressions.Design.ExpressionDataTreeNodeCollection();

			// A null type yields an empty collection.
			if( Type != null ) {

				System.Reflection.PropertyInfo[] pics = Type.GetProperties();

				// Each property becomes a node whose name fills both the first and second
				// arguments, in the order GetProperties returns them.
				foreach( System.Reflection.PropertyInfo p in pics ) {
					// register new expression node
					string name = p.Name;
					ret.Add( new GarteTo.Framework.Expressions.Design.ExpressionDataTreeNode( name, name, name.Length + 1 ) );
				}
			}

			return ret;
		}

		/// <exclude/>
		public GarteTo.Framework.Expressions.Design.ExpressionDataTreeNodeCollection GetEnvironmentVariables() {
			return new GarteTo.Framework.Expressions.Design.ExpressionDataTreeNodeCollection();
		}

		/// <exclude/>
		public GarteTo.Framework.Expressions.Design.ExpressionDataTreeNodeCollection GetDetailEnvironment( string name ) {
			return new GarteTo.Framework.Expressions.Design.ExpressionDataTreeNodeCollection();
		}

		/// <exclude/>
		public GarteTo.Framework.Expressions.Design.ExpressionDataTreeNodeCollection GetDetailContext() {
			return new GarteTo.Framework.Expressions.Design.ExpressionDataTreeNodeCollection();
		}

		/// <exclude/>
		object System.IServiceProvider.GetService( System.Type serviceType ) {

			// The interface is implemented explicitly, so GetService is reachable only through an
			// IServiceProvider reference. Every other service type gets null.
			if( serviceType == typeof( GarteTo.Framework.Expressions.Design.IExpressionDataService ) ) {
				return this;
			}
			return null;
		}
	}
}
