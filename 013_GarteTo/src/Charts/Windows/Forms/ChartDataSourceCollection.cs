using System.Collections;
using System.Runtime.InteropServices;

namespace GarteTo.Charts.Windows.Forms
{
	/// <summary>
	/// The data sources of a chart viewer; series bindings name them by DataSourceName.
	/// </summary>
	[ComVisible(true)]
	public class ChartDataSourceCollection : CollectionBase
	{
		public ChartDataSource this[int index]
		{
			get { return (ChartDataSource)List[index]; }
		}

		public ChartDataSource this[string name]
		{
			get
			{
				foreach (ChartDataSource dataSource in List)
					if (dataSource.DataSourceName == name)
						return dataSource;
				throw ChartExceptionBuilder.DataSourcesDoesNotContainDataSource(name);
			}
		}

		public int Add(ChartDataSource dataSource)
		{
			return List.Add(dataSource);
		}

		public void AddRange(ChartDataSource[] dataSources)
		{
			foreach (ChartDataSource dataSource in dataSources)
				List.Add(dataSource);
		}

		public void Remove(ChartDataSource dataSource)
		{
			List.Remove(dataSource);
		}

		public bool Contains(ChartDataSource dataSource)
		{
			return List.Contains(dataSource);
		}
	}
}
