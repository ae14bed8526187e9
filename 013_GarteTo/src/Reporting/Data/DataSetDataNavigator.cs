using System.Collections;
using System.ComponentModel;
using System.Data;

#if XmlSupport
using GarteTo.Reporting.Compatibility;
#endif

namespace GarteTo.Reporting.Data
{
	/// <summary>
	/// Class for getting data from DataSet data object
	/// </summary>
	internal class DataSetDataNavigator : SingleObjectDataNavigator
	{
		/// <summary>
		/// Constructs new instance of <see cref="DataSetDataNavigator"/> class
		/// </summary>
		/// <param name="dataObject">Data source object</param>
		public DataSetDataNavigator(object dataObject) : base(dataObject)
		{
			dataSet = dataObject as DataSet;
			Reset();
		}

		/// <summary>
		/// Represents <see cref="System.Data.DataSet"/> class object.
		/// </summary>
		public object DataSet { get { return dataSet; } }
		private DataSet dataSet;

		/// <summary>
		/// Gets tables navigators 
		/// </summary>
		/// <returns>Tables navigators</returns>
		public override DataNavigator[] GetChildNavigators()
		{
			var dataNavigator = new DataNavigator[dataSet.Tables.Count];
			for (int i = 0; i < dataSet.Tables.Count; i++)
			{
				dataNavigator[i] = new DataTableDataNavigator(dataSet.Tables[i].DefaultView);
				dataNavigator[i].Name = dataSet.Tables[i].TableName;
			}
			return dataNavigator;
		}

		/// <summary>
		/// Gets DataNavigator for data table child 
		/// </summary>
		/// <param name="name">Data table name</param>
		/// <returns>DataNavigator ojbect for data table</returns>
		public override DataNavigator GetFieldNavigator(string name)
		{
            return DataNavigator.CreateNavigator(dataSet.Tables[name]);
		}

		public override IList GetList()
		{
			return ((IListSource) dataSet).GetList();
		}
	}
}
