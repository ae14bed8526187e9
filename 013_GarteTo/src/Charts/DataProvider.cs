#region Using directives

using GarteTo.Charts.Design;
using GarteTo.Framework;
using GarteTo.Framework.ComponentModel;
using GarteTo.Framework.Reporting;
using GarteTo.Framework.Reporting.Design;
using GarteTo.Framework.Model.Container;
using FrameworkUtils = GarteTo.Framework.Utilities.Utils;
using GarteTo.Framework.IO;
using GarteTo.Framework.Serialization;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Drawing.Design;
using GarteTo.Framework.Model;
using GarteTo.Framework.Model.Design;
using GarteTo.Framework.Data;
using GarteTo.Framework.Data.Design;
using GarteTo.Framework.Utilities.Serialization;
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
