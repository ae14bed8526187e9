using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

using GarteTo.Framework;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Geometry;
using GarteTo.Framework.Localization;
using GarteTo.Framework.Model;
using GarteTo.Framework.Serialization;
using GarteTo.Instrumentation;
using GarteTo.Instrumentation.Model;
using GarteTo.Instrumentation.Model.Design;

namespace GarteTo.Charts
{
	/// <summary>
	/// Represents a view for painting series in Open-Hi-Low-Close (stock) style.
	/// </summary>
	[ComVisible(true)]
	public class StockSeriesView : FinancialSeriesViewBase
	{
		#region Fields

		private Stroke reductionStroke = null;
		private StockViewMode viewMode = StockViewMode.Both;

		#endregion

		#region Properties

		#region XProperties

		/// <summary>
		/// Gets or sets line type for the descending series values.
		/// </summary>
		[XSerializable]
		[Category("Appearance")]
		[LocalizableDescription("Charts.Description", "StokcSeriesView.ReductionStroke", "Gets or sets line type for the descending series values.")]
		public Stroke ReductionStroke
		{
			// With no stroke of its own set, the series stroke is returned, or null when the view
			// has no series. ShouldSerializeReductionStroke checks the field, so this fallback is
			// never serialized.
			get
			{
				if (reductionStroke != null)
					return reductionStroke;
				if (this.Series != null)
					return this.Series.Stroke;
				else
					return null;
			}
			set
			{
				if (reductionStroke != value)
				{
					// The comparison uses the raw value; what is stored is the form returned by
					// Atom.GetImmutableOrNull.
					reductionStroke = Atom.GetImmutableOrNull(value) as Stroke;
					OnSeriesViewChanged(new EventArgs());
				}
			}
		}

		#region ReductionStroke
		/// <summary>
		/// Returns true if the "ReductionStroke" property has a non default value and should be serialized.
		/// </summary>
		/// <returns>True if the property should be serialized; otherwise false.</returns>
		[ExcludeDocumentation]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool ShouldSerializeReductionStroke()
		{
			return reductionStroke != null;
		}

		/// <summary>
		/// Resets the "ReductionStroke" property to its default value.
		/// </summary>
		[ExcludeDocumentation]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ResetReductionStroke()
        {
			// Assigning null restores the fallback to the series stroke.
			ReductionStroke = null;
        }
		#endregion

		/// <summary>
		/// Determines the display mode of series values.
		/// </summary>
		[XSerializable]
		[Category("Behaviour")]
		[LocalizableDescription("Charts.Description", "StockSeriesView.ViewMode", "Determines the display mode of series values.")]
		[DefaultValue(StockViewMode.Both)]
		public StockViewMode ViewMode
		{
			get { return viewMode; }
			set
			{
				if (viewMode != value)
				{
					viewMode = value;
					OnSeriesViewChanged(new EventArgs());
				}
			}
		}

		#endregion

		#endregion

		/// <summary>
		/// Creates the element.
		/// </summary>
		/// <param name="series">The series.</param>
		/// <param name="seriesValue">The series value.</param>
		/// <param name="isReduction">
		/// if set to <c>true</c> series value have reduction;
		/// otherwise series value isn't reduction.
		/// </param>
		[ExcludeDocumentation]
		protected override void CreateElement(Series series, FinancialSeriesValue seriesValue, bool isReduction)
		{
			// An index is taken for every value, reduction or not, and the fill always comes from
			// it. The reduction stroke only replaces the palette stroke.
			int index = GetNextElementIndex();
			Stroke stroke = isReduction ? ReductionStroke : GetPaletteStroke(index);
			Fill fill = GetPaletteFill(index);
			// Without any stroke the value draws nothing, though its index is already used.
			if (stroke == null)
				return;
			double argument = series.GetArgumentBySeriesValue(seriesValue);

			Line hiLoLine = new Line();
			hiLoLine.Stroke = stroke;
			hiLoLine.Fill = fill;
			try
			{
				// The hi-lo line is added to the series even when a point lookup fails, unlike the
				// open and close ticks below.
				hiLoLine.StartPoint = series.GetPoint(argument, seriesValue.Lo);
				hiLoLine.EndPoint = series.GetPoint(argument, seriesValue.Hi);
			}
			catch (InvalidOperationException exception)
			{
				series.Error = exception;
			}
			series.AddElement(hiLoLine);
			if (ViewMode == StockViewMode.Both || ViewMode == StockViewMode.Open)
			{
				Line openLine = new Line();
				openLine.Stroke = stroke;
				openLine.Fill = fill;
				try
				{
					// Width is in argument units here. The open tick runs left from the argument
					// by half of it: argument 3 with Width 0.4 gives a tick from 2.8 to 3. The
					// close tick mirrors it to the right.
					openLine.StartPoint = series.GetPoint(argument - Width / 2, seriesValue.Open);
					openLine.EndPoint = series.GetPoint(argument, seriesValue.Open);
					series.AddElement(openLine);
				}
				catch (InvalidOperationException exception)
				{
					series.Error = exception;
				}
			}
			if (ViewMode == StockViewMode.Both || ViewMode == StockViewMode.Close)
			{
				Line closeLine = new Line();
				closeLine.Stroke = stroke;
				closeLine.Fill = Fill;
				try
				{
					closeLine.StartPoint = series.GetPoint(argument + Width / 2, seriesValue.Close);
					closeLine.EndPoint = series.GetPoint(argument, seriesValue.Close);
					series.AddElement(closeLine);
				}
				catch (InvalidOperationException exception)
				{
					series.Error = exception;
				}
			}
		}

		#region implementation of ILegendBadgePaintable
		/// <summary>
		/// Method of ILegendPaintable. Defines drawing of the legend badge.
		/// </summary>
		/// <param name="graphicStream">The context for drawing.</param>
		/// <param name="area">The divided area of parent legend badge for drawing current legend badge into.</param>
		public override void PaintLegendBadge(GraphicStream graphicStream, VectorRectangle area)
		{
			// The badge shows two bars: the left at 25% of the width in Stroke, and the right at
			// 75% in ReductionStroke, set 10% higher.
			Vector position = area.Location;
			Vector size = area.Size;

			//Line1
			Vector lineStartPosition =
				position + new Vector(size.X * 0.25, size.Y * 0.9);
			Vector lineEndPosition =
				position + new Vector(size.X * 0.25, size.Y * 0.2);
			graphicStream.DrawLine(Stroke, lineStartPosition, lineEndPosition);

			//Line2
			lineStartPosition =
				position + new Vector(size.X * 0.75, size.Y * 0.8);
			lineEndPosition =
				position + new Vector(size.X * 0.75, size.Y * 0.1);
			graphicStream.DrawLine(ReductionStroke, lineStartPosition, lineEndPosition);

			// Here Width is taken as a share of a quarter of the badge width: Width 0.4 puts the
			// left open tick from 15% to 25%. Open ticks sit at 25% height, close ticks at 75% on
			// the left bar and 70% on the right.
			if (ViewMode == StockViewMode.Both || ViewMode == StockViewMode.Open)
			{
				//Line3
				lineStartPosition =
					position + new Vector(size.X * 0.25 * (1 - this.Width),
										  size.Y * 0.25);
				lineEndPosition =
					position + new Vector(size.X * 0.25, size.Y * 0.25);
				graphicStream.DrawLine(Stroke, lineStartPosition, lineEndPosition);

				//Line4
				lineStartPosition =
								position + new Vector(size.X * (0.75 - 0.25 * this.Width),
										  size.Y * 0.25);
				lineEndPosition =
					position + new Vector(size.X * 0.75, size.Y * 0.25);
				graphicStream.DrawLine(ReductionStroke, lineStartPosition, lineEndPosition);
			}
			if (ViewMode == StockViewMode.Both || ViewMode == StockViewMode.Close)
			{
				//Line5
				lineStartPosition =
									position + new Vector(size.X * (0.25 * (1 + this.Width)),
										  size.Y * 0.75);
				lineEndPosition =
					position + new Vector(size.X * 0.25,
										  size.Y * 0.75);
				graphicStream.DrawLine(Stroke, lineStartPosition, lineEndPosition);

				//Line6
				lineStartPosition =
					position + new Vector(size.X * (0.75 + 0.25 * this.Width),
										  size.Y * 0.7);
				lineEndPosition =
					position + new Vector(size.X * 0.75,
										  size.Y * 0.7);
				graphicStream.DrawLine(ReductionStroke, lineStartPosition, lineEndPosition);
			}
		}
		#endregion

		#region Clone

		/// <summary>
		/// Creates a copy of this instance.
		/// </summary>
		/// <returns>Created <see cref="StockSeriesView"/> instance.</returns>
		public override SeriesView Clone()
		{
			StockSeriesView newView = new StockSeriesView();
			newView.Fill = StoredFill;
			newView.Stroke = StoredStroke;
			newView.Width = Width;
			newView.ViewMode = ViewMode;
			newView.ReductionValue = this.ReductionValue;
			// Reads through the getter, so a fallback series stroke becomes an explicit
			// ReductionStroke on the copy.
			newView.ReductionStroke = ReductionStroke;
			return newView;
		}

		#endregion
	}
}
