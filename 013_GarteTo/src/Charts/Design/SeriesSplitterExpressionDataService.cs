/*
 * Feeds the expression editor used for series splitting with the property names of one data source
 * and nothing else. GetDataSourceFields lists the names SeriesDataBindingHelper finds on the
 * source object. The function, environment and context lists come back empty, and GetService
 * returns the instance only when asked for IExpressionDataService.
 */
using System;
using GarteTo.Framework.Expressions.Design;

namespace GarteTo.Charts.Design
{
	[GarteTo.Framework.ExcludeDocumentation] // Exclude from documentation.
	[System.Runtime.InteropServices.ComVisible(true)]
	public class SeriesSplitterExpressionDataService : IExpressionDataService, IServiceProvider
	{
		public SeriesSplitterExpressionDataService(object dataSource)
		{
			this.dataSource = dataSource;
		}

		public ExpressionDataTreeNodeCollection GetCustomFuntions()
		{
			return new ExpressionDataTreeNodeCollection();
		}

		object dataSource;

		public ExpressionDataTreeNodeCollection GetDataSourceFields()
		{
			ExpressionDataTreeNodeCollection result = new ExpressionDataTreeNodeCollection();
			// The names are read again on every call, so the list follows the data source's
			// current properties.
			string[] properties = SeriesDataBindingHelper.GetPropertyNames(dataSource);
			foreach(string property in properties)
				result.Add(new ExpressionDataTreeNode(property, property, property.Length + 1));
			return result;
		}

		public ExpressionDataTreeNodeCollection GetEnvironmentVariables()
		{
			return new ExpressionDataTreeNodeCollection();
		}

		public ExpressionDataTreeNodeCollection GetDetailEnvironment(string name)
		{
			return new ExpressionDataTreeNodeCollection();
		}

		public ExpressionDataTreeNodeCollection GetDetailContext()
		{
			return new ExpressionDataTreeNodeCollection();
		}

		public object GetService(Type serviceType)
		{
			if (serviceType == typeof(IExpressionDataService))
			{
				return this;
			}
			return null;
		}
	}
}
