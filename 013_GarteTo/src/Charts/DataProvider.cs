#region Using directives

using GarteTo.Charts.Design;
using GarteTo.Framework;
using GarteTo.Framework.Serialization;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Drawing.Design;
using GarteTo.Framework.Model;
using GarteTo.Framework.Model.Design;
using GarteTo.Framework.Localization;
using System.Data.SqlClient;
using System.Drawing.Design;
using Microsoft.VisualBasic;
using System.Runtime.InteropServices;

#endregion

namespace GarteTo.Charts {
	/// <summary>

	/// Provides data to AxisSeries.

	/// </summary>

	[ComVisible(true)]
	public abstract class DataProvider {

		/// <summary>

		/// Gets the array of SeriesValueCollections.

		/// </summary>

		public abstract SeriesValueCollection[] GetSeriesValueCollections();	

	}

}
