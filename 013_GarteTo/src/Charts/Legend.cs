/*
 * Chart legend that builds one item per series, or one per series value, lays the items out on a
 * grid and sizes itself to fit. Calculate rebuilds the items and then runs CalculateSize.
 * CalculateSize numbers each item's row and column, measures the widest item per column and the
 * tallest per row, adds margins and padding, and places the items. Most setters repeat the sizing,
 * ask the parent ChartArea to recalculate and repaint. The chart area can read GetSize and
 * SetBounds to dock and align the legend.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Runtime.InteropServices;
using GarteTo.Framework;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Localization;
using GarteTo.Framework.Model;
using GarteTo.Framework.Model.Design;
using GarteTo.Framework.Properties;
using GarteTo.Framework.Serialization;
using GarteTo.Charts.Design;
using GarteTo.Instrumentation.Model;
using GarteTo.Instrumentation.Properties;
using GarteTo.Instrumentation.Styles;

namespace GarteTo.Charts
{
	/// <summary>
	/// Represents legend.
	/// </summary>
	[Designer(typeof(LegendDesigner), typeof(ElementDesigner))]
	[ToolboxImage(typeof(Legend))]
	[ComVisible(true)]
	public class Legend : SimpleRectangleElement, IDockable
	{
		/// <summary>
		/// Null means the style's font is used instead.
		/// </summary>
		private FontDescriptor font;
		private Fill textFill =
			new SolidFill(System.Drawing.Color.Black);
		private LegendType legendType = LegendType.Verical;
		private Margins margins = new Margins(10);
		private Margins padding = new Margins(10);
		private Margins itemMargins = new Margins(10);

		/// <summary>
		/// Gets/sets font.
		/// </summary>
		[XSerializable]
		[Category("Appearance")]
		[LocalizableDescription("Charts.Description", "Legend.Font", "Determines the Font object used to display text in a legend.")]
		public FontDescriptor Font
		{
			get
			{
				// With no font of its own, the getter returns the style's font. With no style
				// either, it returns null.
				if (font == null)
				{
					Style style = GetStyle();
					if (style != null)
					{
						return style.Font;
					}
				}

				return font;
			}
			set
			{
				// Reference comparison, so an equal but distinct descriptor still triggers a new
				// layout.
				if ((object)font != (object)value)
				{
					font = value;

					CalculateSize();
					ChartAreaUpdate();
					Invalidate();
				}
			}
		}

		/// <include file='doc.xml' path='//informalDoc/RefMethod[@name="ShouldSerializeFont"]/*' />
		/// <internalonly/>
		[EditorBrowsableAttribute(EditorBrowsableState.Never), ExcludeDocumentation]
		public bool ShouldSerializeFont()
		{
			// Only an explicitly set font is serialized, never the inherited style font.
			return font != null;
		}

		/// <include file='doc.xml' path='//informalDoc/RefMethod[@name="ResetFont"]/*' />
		/// <internalonly/>
		[EditorBrowsableAttribute(EditorBrowsableState.Never), ExcludeDocumentation]
		public void ResetFont()
		{
			// Null makes the getter fall back to the style again and resizes the legend.
			Font = null;
		}

		/// <summary>
		/// Gets/sets fill oblect which is used to draw text in legend.
		/// </summary>
		[Category("Appearance")]
		[XSerializable]
		[LocalizableDescription("Charts.Description", "Legend.TextFill", "Determines the Fill object that is used to draw text in a legend.")]
		public Fill TextFill
		{
			get
			{
				return textFill;
			}
			set
			{
				if ((object)textFill != (object)value)
				{
					// The stored value comes from Atom.GetImmutableOrNull. The as cast yields null
					// if that result is not a Fill.
					textFill =
						Atom.GetImmutableOrNull(value) as Fill;

					// Text fill does not affect size, so only a repaint is needed.
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Gets/sets indents of the legend items.
		/// </summary>
		[XSerializable]
		[DefaultValue(typeof(Margins), "10;10;10;10")]
		[Category("Geometry")]
		[LocalizableDescription("Charts.Description", "Legend.Margins", "Determines indents of the legend items.")]
		public Margins Margins
		{
			get
			{
				return margins;
			}
			set
			{
				if (margins != value)
				{
					margins = value;

					CalculateSize();
					ChartAreaUpdate();
					Invalidate();
				}
			}
		}

		/// <include file='doc.xml' path='//informalDoc/RefProperty[@name="Padding"]/*' />
		[XSerializable]
		[DefaultValue(typeof(Margins), "10;10;10;10")]
		[Category("Geometry")]
		[LocalizableDescription("Charts.Description", "Legend.Padding", "Determines the padding of this element.")]
		public Margins Padding
		{
			get
			{
				return padding;
			}
			set
			{
				if (padding != value)
				{
					padding = value;
					
					CalculateSize();
					ChartAreaUpdate();
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Gets/sets indents for legend items.
		/// </summary>
		[XSerializable]
		[DefaultValue(typeof(Margins), "20;20;10;10")]
		[Category("Geometry")]
		[LocalizableDescription("Charts.Description", "Legend.ItemMargins", "Determines indents for legend items.")]
		public Margins ItemMargins
		{
			get
			{
				return itemMargins;
			}
			set
			{
				if (itemMargins != value)
				{
					itemMargins = value;

					CalculateSize();
					ChartAreaUpdate();
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Gets/sets legend layout.
		/// </summary>
		[XSerializable]
		[DefaultValue(LegendType.Verical)]
		[Category("Behaviour")]
		[LocalizableDescription("Charts.Description", "Legend.LegendType", "Determines the type of legend items allocation.")]
		public LegendType LegendType
		{
			get
			{
				return legendType;
			}
			set
			{
				if (legendType != value)
				{
					legendType = value;
					CalculateSize();
					ChartAreaUpdate();
					Invalidate();
				}
			}
		}

		/// <include file='doc.xml' path='//informalDoc/RefProperty[@name="Alignment"]/*' />
		[XSerializable]
		[DefaultValue(StringAlignment.Center)]
		[Category("Behaviour")]
		[LocalizableDescription("Charts.Description", "Legend.Alignment", "Determines element alignment.")]
		public StringAlignment Alignment
		{
			get
			{
				return alignment;
			}
			set
			{
				if (alignment != value)
				{
					// Alignment only moves the legend inside its bounds, so its own size is not
					// recalculated.
					alignment = value;

					ChartAreaUpdate();
					Invalidate();
				}
			}
		}

		/// <include file='doc.xml' path='//informalDoc/RefProperty[@name="DockingType"]/*' />
		[XSerializable]
		[DefaultValue(GarteTo.Charts.DockingType.None)]
		[Category("Behaviour")]
		[LocalizableDescription("Charts.Description", "Legend.DockingType", "Determines axis position.")]
		public DockingType DockingType
		{
			get
			{
				return dockingType;
			}
			set
			{
				if (dockingType != value)
				{
					dockingType = value;

					ChartAreaUpdate();
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Gets/sets docking style.
		/// </summary>
		[XSerializable]
		[DefaultValue(DockingStyle.Inside)]
		[Category("Behaviour")]
		[LocalizableDescription("Charts.Description", "Legend.DockingStyle", "Determines allocation relative to chart area.")]
		public DockingStyle DockingStyle
		{
			get
			{
				return dockingStyle;
			}
			set
			{
				if (dockingStyle != value)
				{
					dockingStyle = value;

					ChartAreaUpdate();
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Gets/sets columns count.
		/// </summary>
		[XSerializable]
		[DefaultValue(1)]
		[Category("Appearance")]
		[LocalizableDescription("Charts.Description", "Legend.ColumnsCount", "Columns сount.")]
		public int ColumnsCount
		{
			get
			{
				return columnsCount;
			}
			set
			{
				// CalculateSize divides by ColumnsCount, so zero or negative values are rejected
				// before anything changes. There is no equality check, so every assignment lays
				// the legend out again.
				if (value <= 0)
				{
					throw ExceptionBuilder.ArgumentNegativeOrZero("ColumnsCount");
				}
				
				columnsCount = value;

				CalculateSize();
				ChartAreaUpdate();
				Invalidate();
			}
		}
		
		private int columnsCount = 1;

		/// <summary>
		/// Badge indent.
		/// </summary>
		[XSerializable]
		[DefaultValue(0)]
		[Category("Appearance")]
		[LocalizableDescription("Charts.Description", "Legend.BadgeIndent", "Badge indent.")]
		public double BadgeIndent
		{
			get
			{
				return badgeIndent;
			}
			set
			{
				if (value != badgeIndent)
				{
					// Negative values are clamped to 0.
					badgeIndent = Math.Max(value, 0);

					Recalculate();
					Invalidate();
				}
			}
		}

		private ChartArea ChartArea
		{
			get
			{
				// Null when the legend's parent is not a ChartArea, which makes ChartAreaUpdate
				// and CreateItems do nothing.
				return Parent as ChartArea;
			}
		}

		/// <include file='doc.xml' path='//informalDoc/RefMethod[@name="OnVisibleChanged"]/*' />
		protected override void OnVisibleChanged()
		{
			ChartAreaUpdate();
		}

		/// <include file='doc.xml' path='//informalDoc/RefMethod[@name="Calculate"]/*' />
		protected override void Calculate()
		{
			// Items must be rebuilt before sizing, because CalculateSize measures them.
			base.Calculate();
			CreateItems();
			CalculateSize();
		}

		/// <include file='doc.xml' path='//informalDoc/RefMethod[@name="OnPaint"]/*' />
		public override void OnPaint(PaintArguments args, Fill fill, Stroke stroke)
		{
			base.OnPaint(args, fill, stroke);
			VectorRectangle bounds = Bounds;
			// The background and border are drawn inside the padding, and the items are then
			// painted in list order.
			VectorRectangle innerBounds = bounds.Shrink(padding);
			args.Stream.FillRectangle(fill, innerBounds);		
			args.Stream.DrawRectangle(stroke, innerBounds);		

			for (int i = 0; i < items.Count; i++)
			{
				LegendItem item = (LegendItem)items[i];
				item.Paint(args.Stream);
			}
		}

		/// <include file='doc.xml' path='//informalDoc/RefMethod[@name="GetSize"]/*' />
		public double GetSize()
		{
			// Thickness along the docking direction: height for Top or Bottom, width for Left or
			// Right, and 0 for any other docking type.
			double size = 0;
			switch (DockingType)
			{
				case DockingType.Bottom:
				case DockingType.Top:
					Vector val = this.Size;
					size = val.Y;
					break;
				case DockingType.Left:
				case DockingType.Right:
					size = this.Size.X;
					break;
			}
			return size;
		}

		/// <include file='doc.xml' path='//informalDoc/RefMethod[@name="SetBounds"]/*' />
		public void SetBounds(VectorRectangle bounds)
		{
			// Places the legend's current Size within the given bounds. For a 100x50 area at (0,0)
			// and a 40x20 legend, Near gives (0,0), Center gives (30,15) and Far gives (60,30).
			switch(Alignment)
			{
				case StringAlignment.Near:
					this.Bounds = new VectorRectangle(bounds.Location, Size);
					break;
				case StringAlignment.Center:
					this.Bounds = new VectorRectangle(bounds.Location + (bounds.Size - Size)/2, Size);
					break;
				case StringAlignment.Far:
					this.Bounds = new VectorRectangle(bounds.Location + (bounds.Size - Size), Size);
					break;
			}
		}

		private void ChartAreaUpdate()
		{
			ChartArea area = ChartArea;
			if (area != null) 
				area.Recalculate();
		}

		/// <summary>
		/// Gets items count.
		/// </summary>
		[Browsable(false)]
		public int ItemCount
		{
			get
			{
				return items.Count;
			}
		}

		private void CreateItems()
		{
			ChartArea area = Parent as ChartArea;
			// Cleared first, so the list stays empty when there is no ChartArea parent or no
			// series.
			items.Clear();
			if (area != null)
			{
				Series[] series = area.GetSeries();
				if (series != null)
				{
					foreach(Series ser in series)
					{
						switch (ser.DisplayingInLegendType)
						{
							case DisplayingInLegendType.Series:
								items.Add(new LegendSeriesItem(this, ser));
								break;

							case DisplayingInLegendType.Values:
								// Per-value items are used only when the view supports them,
								// otherwise the series gets a single item. Series with any other
								// DisplayingInLegendType get no item.
								if (ser.View == null || !ser.View.IsValueLegendItemSupported)
								{
									items.Add(new LegendSeriesItem(this, ser));
								}
								else
								{
									for (int i = 0; i < ser.Values.Count; i++)
									{
										items.Add(new LegendValuesItem(this, i, ser));
									}
								}
								break;
						}
					}
				}
			}
		}

		private void CalculateSize()
		{
			// Rounds up. For example, 7 items in 3 columns gives 3 rows.
			int maxRowCount = items.Count/ColumnsCount;
			if (items.Count%ColumnsCount != 0)
				maxRowCount ++;
			int row;
			LegendItem item = null;
			int columnNumber = 0;
			int rowNumber = 0;
			int remain;
			switch (LegendType)
			{
				case LegendType.Verical:
					columnsWidth = new double[ColumnsCount];
					columnsHeight = new double[maxRowCount];
					columnNumber = 0;
					rowNumber = 0;
					remain = items.Count % ColumnsCount;
					for (int i = 0; i < items.Count; i++)
					{
						item = (LegendItem)items[i];
						item.ColumnNumber = columnNumber;
						item.RowNumber = rowNumber;
						// Items fill column by column. The first remain columns get maxRowCount
						// rows and the rest get one fewer. For 7 items in 3 columns, remain is 1,
						// so column 0 takes rows 0 to 2 and columns 1 and 2 take rows 0 to 1. When
						// remain is 0, every column is full.
						if ((columnNumber < remain || remain == 0) && rowNumber == maxRowCount - 1 ||
							columnNumber >= remain && rowNumber == maxRowCount - 2 && remain > 0)
						{
							columnNumber ++;
							rowNumber = 0;
						}
						else
							rowNumber ++;
					}
					break;
				case LegendType.Horisontal:
					columnsWidth = new double[maxRowCount];
					columnsHeight = new double[ColumnsCount];
					columnNumber = 0;
					rowNumber = 0;
					remain = items.Count % ColumnsCount;
					for (int i = 0; i < items.Count; i++)
					{
						item = (LegendItem)items[i];
						// The same walk with the roles swapped. ColumnsCount becomes the number of
						// rows and items run across each row, so 7 items give rows of 3, 2 and 2.
						// The two arrays swap lengths to match.
						item.ColumnNumber = rowNumber;
						item.RowNumber = columnNumber;
						if ((columnNumber < remain || remain == 0) && rowNumber == maxRowCount - 1 ||
							columnNumber >= remain && rowNumber == maxRowCount - 2 && remain > 0)
						{
							columnNumber ++;
							rowNumber = 0;
						}
						else
							rowNumber ++;
					}
					break;
			}
			for (int i = 0; i < items.Count; i++)
			{
				item = (LegendItem)items[i];
				Vector size = item.GetSize();
				// Each column is as wide as its widest item and each row as tall as its tallest.
				columnsWidth[item.ColumnNumber] =
					Math.Max(columnsWidth[item.ColumnNumber], size.X);
				columnsHeight[item.RowNumber] =
					Math.Max(columnsHeight[item.RowNumber], size.Y);
			}

			double width = 0;
			for (int i = 0; i < columnsWidth.Length; i++)
				width += columnsWidth[i];

			double height = 0;
			for (int i = 0; i < columnsHeight.Length; i++)
				height += columnsHeight[i];
			Vector newSize = new Vector(width, height);
			newSize = newSize + this.Margins.Size + this.Padding.Size;
			if (this.items.Count == 0)
				newSize += new Margins(30).Size;
			this.Size = newSize;
			// Locations are computed from the Bounds current at this moment.
			CalculateItemsLocation();
		}
		private void CalculateItemsLocation()
		{
			VectorRectangle bounds = Bounds;
			// Starts inside both margins and padding, then shifts right by the widths of all
			// earlier columns and down by the heights of all earlier rows. For example, an item in
			// column 2 moves right by width[0] + width[1].
			Vector newLocation = bounds.TopLeft + new Vector(this.Margins.Left, this.Margins.Top)
				+ new Vector(this.Padding.Left, this.Padding.Top);
			for (int i = 0; i < items.Count; i++)
			{
				LegendItem item = (LegendItem)items[i];
				item.StartPoint = newLocation;
				for (int j = 0; j < item.ColumnNumber; j++)
				{
					item.StartPoint = new Vector(item.StartPoint.X + columnsWidth[j], item.StartPoint.Y);
				}
				for (int j = 0; j < item.RowNumber; j++)
				{
					item.StartPoint = new Vector(item.StartPoint.X, item.StartPoint.Y + columnsHeight[j]);
				}
			}
		}

		/// <include file='doc.xml' path='//informalDoc/RefMethod[@name="OnBoundsChanged"]/*' />
		protected override void OnBoundsChanged()
		{
			base.OnBoundsChanged();
			ChartAreaUpdate();
		}

		/// <summary>
		/// LegendItem instances in creation order, used for painting, sizing and ItemCount.
		/// </summary>
		private ArrayList items = new ArrayList();
		private StringAlignment alignment = StringAlignment.Center;
		private DockingType dockingType = GarteTo.Charts.DockingType.None;
		private DockingStyle dockingStyle;
		private double badgeIndent = 0;
		/// <summary>
		/// Per-column widths and per-row heights from the last CalculateSize.
		/// </summary>
		private double[] columnsWidth;
		private double[] columnsHeight;
	}
}
