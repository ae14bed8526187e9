#region Using directives

using GarteTo.Framework;
using GarteTo.Framework.Serialization;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Drawing.Design;
using GarteTo.Framework.Model;
using GarteTo.Framework.Model.Design;
using GarteTo.Framework.Localization;
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data.SqlClient;
using System.Data;
using System.Drawing.Design;
using Microsoft.VisualBasic;
using System.Runtime.InteropServices;

#endregion

namespace GarteTo.Charts {
	/// <summary>

	/// Represents the series legend item.

	/// </summary>

	[ComVisible(true)]
	public class LegendSeriesItem: LegendItem, Framework.Expressions.IExpressionSite {

		#region Private fields & properties

			private Framework.Expressions.Expression expression;

			/// <summary>

			/// Gets the label text of the legend item.

			/// </summary>

			public override string Text { get { return text; }  }

			private string text = string.Empty;

		#endregion



		#region Creation & destruction

			/// <summary>

			/// Initializes a new instance of the <see cref="LegendSeriesItem"/> class.

			/// </summary>

			public LegendSeriesItem(Legend legend, Series series) {

				Legend = legend;

				Series = series;

  

				// A null, empty or whitespace-only expression falls back to the series name.
				string exp = Series.LegendExpression;

				if(exp != null && exp.Trim().Length > 0) {

					expression = new Framework.Expressions.Expression(exp);
					

					// The expression is evaluated once, here, with this item as its site. The text
					// is fixed from then on and does not follow later changes to the series.
					text = expression.Evaluate(typeof(string), this) as string;

					// A null result or one that is not a string counts as an invalid expression
					// and aborts creating the item.
					if(text == null) throw ChartExceptionBuilder.InvalidExpression();

				} else {

					text = series.Name;

				}

			}


		#endregion



		#region Overriden methods

			/// <summary>

			/// Paints this legend item label.

			/// </summary>

			/// <param name="graphicStream">The stream, where to draw item.</param> 

			/// <param name="area">Bounds of the item label.</param> 

			public override void PaintBadge(GarteTo.Framework.Drawing.GraphicStream graphicStream, GarteTo.Framework.Drawing.VectorRectangle area) {

				// Without a series or a view, the badge area is left blank.
				if (Series != null && Series.View != null) 

					Series.View.PaintLegendBadge(graphicStream, area);

			}



		#endregion



		// Interface IExpressionSite

		#region IExpressionSite Members

		/// <summary>

		/// Returns function valid in the site.

		/// </summary>

		public Framework.Expressions.IFunction GetFunction(string name) {

			// No functions are offered, so expressions can only read series properties by name.
			return null; 

		}

		/// <summary>

		/// Returns object valid in the site.

		/// </summary>

		public object GetObject(string name) {

			// Names are looked up among the series' properties through TypeDescriptor. An unknown
			// name yields null.
			PropertyDescriptorCollection col = TypeDescriptor.GetProperties(this.Series);

			PropertyDescriptor prop = col[name];

			if (prop != null) return prop.GetValue(this.Series);

			return null;

		}

		#endregion

	}

}
