using System.Runtime.InteropServices;

namespace GarteTo.Framework.Expressions.Design
{
	/// <summary>
	/// What an expression editor offers to pick from: fields of the data source, functions, variables.
	/// </summary>
	[ComVisible(true)]
	public interface IExpressionDataService : System.IServiceProvider
	{
		ExpressionDataTreeNodeCollection GetCustomFuntions();

		ExpressionDataTreeNodeCollection GetDataSourceFields();

		ExpressionDataTreeNodeCollection GetEnvironmentVariables();

		ExpressionDataTreeNodeCollection GetDetailEnvironment(string name);

		ExpressionDataTreeNodeCollection GetDetailContext();
	}
}
