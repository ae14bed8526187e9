#region Using directives

using GarteTo.Charts.Design;
using GarteTo.Framework;
using GarteTo.Framework.Serialization;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Drawing.Design;
using GarteTo.Framework.Model;
using GarteTo.Framework.Model.Design;
using GarteTo.Framework.Localization;
using GarteTo.Instrumentation.Model;
using System;
using System.IO;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data.SqlClient;
using System.Drawing.Design;
using Microsoft.VisualBasic;
using System.Runtime.InteropServices;

#endregion

namespace GarteTo.Charts {
	/// <summary>

	/// Provides functionality to draw series value markers.

	/// </summary>

	[Designer(typeof(ValueMarkersDesigner), typeof(ElementDesigner))]
	[ToolboxImage(typeof(ValueMarkers))]
	[ComVisible(true)]
	public class ValueMarkers : GarteTo.Instrumentation.Model.Element, ICloneable, IChartElement {

		#region Private fields & properties

			private double distance;

			private LabelsPosition position;

			private ShapeBase shape;

			/// <summary>

			/// Determines indent of a marker from a series.

			/// </summary>

			[TypeConverter(typeof(MeasuredDoubleConverter))]
			[DefaultValue(0)]
			[XSerializable]
			[Category("Geometry")]
			[LocalizableDescription("Charts.Description", "ValueMarkers.Distance", "Determines indent of a marker from a series.")]
			public double Distance {

				get { return distance; }

				set {

					if (distance != value) {

						// The allowed range is 0 to 1000 inclusive. A value outside it throws and
						// leaves the old distance in place.
						if (value < 0 || value > 1000) throw ExceptionBuilder.ArgumentOutOfSpecificRange("Distance", 0, 1000);

						distance = value;

						// Recalculated before invalidating, so the repaint uses positions built
						// with the new distance.
						Recalculate();

						Invalidate();

					}

				}

			}

			private Vector shift = Vector.Empty;

			/// <summary>

			/// Determines marker shift.

			/// </summary>

			[XSerializable]
			[Category("Geometry")]
			[DefaultValue(typeof(GarteTo.Framework.Drawing.Vector), "0;0")]
			[LocalizableDescription("Charts.Description", "ValueMarkers.Shift", "Determines marker shift.")]
			public Vector Shift {

				get { return shift; }

				set {

					if(shift != value) {

						shift = value;

						Invalidate();

					}

				}

			}

			/// <summary>

			/// Determines marker position relative to a series value.

			/// </summary>

			[Category("Behaviour")]
			[DefaultValue(LabelsPosition.Top)]
			[XSerializable]
			[LocalizableDescription("Charts.Description", "ValueMarkers.Position", "Determines marker position relative to a series value.")]
			public LabelsPosition Position {

				get { return position; }

				set {

					if (position != value) {

						position = value;

						Invalidate();

					}

				}

			}

			/// <summary>

			/// Determines the displayed shape.

			/// </summary>

			[Category("Appearance")]
			[DefaultValue(null)]
			[XSerializable]
			[LocalizableDescription("Charts.Description", "ValueMarkers.Shape", "Determines the displayed shape.")]
			public ShapeBase Shape {

				get { return shape; }

				set {

					shape = value;

					Invalidate();

				}

			}

			/// <summary>
			/// Defaults to 20 by 20. The stored points are the top-left corners of boxes of this
			/// size.
			/// </summary>
			private Vector size = new Vector(20, 20);

			/// <summary>

			/// Determines marker size.

			/// </summary>

			[XSerializable]
			[DefaultValue(null)]
			[Category("Geometry")]
			[LocalizableDescription("Charts.Description", "ValueMarkers.Size", "Determines marker size.")]
			public Vector Size {

				get { return size; }

				set {

					if(size != value) {

						size = value;

						// The stored corners are offset by half the size, so they must be rebuilt
						// before the repaint.
						Recalculate();
						
						Invalidate();

					}

				}

			}

			/// <summary>

			/// Gets the parent series base.

			/// </summary>

			protected SeriesBase SeriesBase { get { return Parent as SeriesBase; } }

			/// <summary>
			/// Holds one Vector array per series that has a view, in series order. Calculate
			/// rebuilds it.
			/// </summary>
			private ArrayList points = new ArrayList();

		#endregion



		#region Element Members

			/// <summary>

			/// Calculates and saves element's internal data required for painting.

			/// </summary>

			protected override void Calculate() {

				// Starts empty, so without a parent series base nothing is drawn and nothing is
				// hit.
				points = new ArrayList();

				 SeriesBase seriesBase = SeriesBase;

				if (seriesBase != null) {

					Series[] series = seriesBase.GetSeries();

					if (series != null) {

						for (int i = 0; i < series.Length; i++) {

							if (series[i].View != null) {

								int count = series[i].Values.Count;

								ArrayList ls_points = new ArrayList();

								for (int j = 0; j < count; j++) {

									// A value whose position cannot be computed is left out. That
									// series' array is then shorter than its value count, and
									// indexes after the gap no longer line up with values.
									try {

										// Takes the label position, adds Shift, then moves back by
										// half the size so the marker is centred. For example,
										// position (100, 50), shift (0, 0) and size (20, 20) give
										// the corner (90, 40).
										ls_points.Add(series[i].View.GetLabelPosition(series[i].Values[j], Position, Vector.Empty, Distance) + Shift - Size / 2);  

									}
									catch (InvalidOperationException) {

										// Unable to calculate marker position for this value.

									}

								}

								// A series without a view adds no entry, so an index into points
								// is not the series index when any view is missing.
								points.Add(ls_points.ToArray(typeof(Vector)));

							}

						}

					}

				}
			}

			/// <summary>

			/// Draws a value markers instance in using specified PaintArguments.

			/// </summary>

			/// <param name="args">Specifies painting parameters.</param>

			public override void OnPaint(GarteTo.Framework.Model.PaintArguments args, Fill fill, Stroke stroke) {

				// Uses the fill and stroke the caller passes in; the palette never supplies a fill
				// here.
				Paint(args.Stream, fill, stroke, false);

			}

			/// <summary>

			/// Draws a value markers instance in using specified PaintArguments.

			/// </summary>

			public override void OnPaint(GarteTo.Framework.Model.PaintArguments args) {

				// Uses this element's own Fill and Stroke, and a missing Fill is taken from the
				// palette per value.
				Paint(args.Stream, Fill, Stroke, true);

			}

			/// <summary>
			/// The series base's own palette wins, and the chart area's palette is the fallback.
			/// Returns null when neither exists.
			/// </summary>
			private Palette GetPalette() {

				Palette palette = null;

				SeriesBase sb = SeriesBase;

				if (sb != null) {

					palette = sb.Palette;

					if (palette == null) {

						ChartArea area = sb.ChartArea;

						if (area != null) palette = area.Palette;

					}

				}

				return palette;

			}

			/// <summary>

			/// Draws the value markers.

			/// </summary>

			private void Paint(GraphicStream stream, Fill fill, Stroke stroke, bool usePalette) {

				Palette palette = GetPalette();

				for (int i = 0; i < points.Count; i++) {

					Vector[] vectors = (Vector[])points[i];

					// The shape is chosen by the entry's position in points. Each series gets its
					// own palette shape unless Shape is set.
					ShapeBase shape = GetShape(i, GetPalette());

					if (shape != null) {

						for (int j = 0; j < vectors.Length; j++) {

							Fill f = fill;

							// The palette fill is picked by the value index j, so markers in one
							// series share a shape but differ in fill.
							if(usePalette && fill == null && palette != null) f = palette.GetFill(j);

							// The vectors are top-left corners (see Calculate), so this rectangle
							// covers the marker exactly.
							VectorRectangle rectangle = new VectorRectangle(vectors[j], Size);

							shape.FillShape(stream, f, rectangle);

							shape.DrawShape(stream, stroke, rectangle);

						}

					}

				}

			}

			private ShapeBase GetShape(int index, Palette palette) {

				if(Shape != null) return Shape;

				if(palette != null) return palette.GetShape(index); 

				return null;

			}

			/// <summary>

			/// Gets whether element hit test. Returns true if the given point is inside the element.

			/// </summary>

			/// <param name="point">The point to check.</param>

			/// <returns>Returns true if the given point is inside the element.</returns>

			public override bool GetHitTest(Vector point) {

				// Iterate thought markers and test it.

				foreach(Vector[] vectors in points) {

					foreach(Vector p in vectors) {

						// The comparisons are strict, so a point exactly on a marker's edge is not
						// a hit here and falls through to the base test.
						if(point.X > p.X && point.X < p.X + size.X && point.Y > p.Y &&  point.Y < p.Y + size.Y) return true;

					}

				}

				return base.GetHitTest(point);

			}

			/// <summary>

			/// Creates a copy of this element.

			/// </summary>

			/// <returns>Cloned element.</returns>

			public object Clone() {

				ValueMarkers element = new ValueMarkers();

				if (Fill != null) element.Fill = Fill.Clone() as Fill;

				if (Stroke != null) element.Stroke = Stroke.Clone() as Stroke;

				element.Distance = Distance;

				element.Shift = Shift;

				element.Position = Position;

				element.Size = Size;

				// The shape is shared with the clone by reference, while Fill and Stroke are
				// cloned.
				element.Shape = Shape;

				element.Name = Name;

				return element;

			}

		#endregion

	


		#region Private methods

			internal void PaintInLegend(GraphicStream graphicStream, Vector legendSize, Vector center, int seriesIndex) {

				Vector mSize = Size;

				double minimalFactor = Double.PositiveInfinity;

				// Uses the smaller of the two legend-to-marker ratios. For example, a 16×10 legend
				// and a 20×20 marker give 0.8 and 0.5, so the marker is drawn at 10×10. A zero
				// marker dimension is skipped, and if both are zero the factor stays infinite.
				if (mSize.X != 0) minimalFactor = Math.Abs(legendSize.X / mSize.X);

				if (mSize.Y != 0) minimalFactor = Math.Min(minimalFactor, Math.Abs(legendSize.Y / mSize.Y));

				// Only shrinks: a factor of 1 or more leaves the marker at its own size.
				if (minimalFactor < 1) mSize *= minimalFactor;

				Palette palette = GetPalette();

				ShapeBase shape = GetShape(seriesIndex, palette);

				if (shape != null) {

					Fill fill = Fill;

					// The fill here is picked by series index, whereas in the plot it follows the
					// value index.
					if(fill == null && palette != null) fill = palette.GetFill(seriesIndex);

					shape.FillShape(graphicStream, fill, new VectorRectangle(center - mSize/2, mSize));

					shape.DrawShape(graphicStream, Stroke, new VectorRectangle(center - mSize/2, mSize));

				}
			}



		#endregion



		#region IChartElement Members

		/// <summary>

		/// Draws element at given layer.

		/// </summary>

		public void PaintLayer(PaintArguments args, ChartLayer layer) {

			// Draws only on the series value layer; every other layer draws nothing.
			if (layer == ChartLayer.SeriesValues) Paint(args);

		}

		/// <summary>

		/// Gets element at given coordinate.

		/// </summary>

		public IElement GetElementAtLayer(Vector point, ChartLayer layer) {

			// Hits count only on the series value layer.
			if(layer == ChartLayer.SeriesValues && GetHitTest(point)) return this;

			return null;

		}

		#endregion

	}

}
