#region Using directives

using GarteTo.Framework;
using GarteTo.Framework.Serialization;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Drawing.Design;
using GarteTo.Framework.Model;
using GarteTo.Framework.Model.Design;
using GarteTo.Framework.Localization;
using System.ComponentModel.Design;
using System.Data.SqlClient;
using System.Drawing.Design;
using Microsoft.VisualBasic;
using System.Runtime.InteropServices;

#endregion

namespace GarteTo.Charts {
	/// <summary>

	/// This class provides auxiliary functionality for all series viewes that use axes of the chart.

	/// </summary>

	[ComVisible(true)]
	public abstract class SimpleAxisSeriesView: AxisSeriesView {


		#region Methods

			

			/// <summary>

			/// Create series view view elements, that represent series values.

			/// </summary>

			/// <param name="series">Current series.</param> 

			protected abstract void CreateElementsForSeries(Series series);


		#endregion

	


		#region Private and protected methods


			/// <summary>

			/// Creates elements of series view.

			/// </summary>

			/// <param name="area">ChartArea for which you want to create series view elements.</param>

			public override void CreateElements(ChartArea area) {

				// The runtime type is passed, so a derived view collects the series of its own
				// concrete type and not of this base class.
				Series[] seriesArray = GetNotPaintedSeries(area, GetType());

				 

				foreach (Series m_series in seriesArray) {

					// A series whose view is not a SimpleAxisSeriesView gets no elements, but it
					// is still added to the paint context below.
					SimpleAxisSeriesView view = m_series.View as SimpleAxisSeriesView;

					if (view != null) view.CreateElementsForSeries(m_series);

					// The series is added only after its elements have been created, and it is
					// added whether or not any elements were made.
					area.PaintContext.AddSeries(m_series);

				}

			}


		#endregion


		 

	}

}
