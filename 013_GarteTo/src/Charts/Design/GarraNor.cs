/*
 * Lets users pick and edit chart settings at design time, and lays out and draws chart titles and
 * 100%-stacked area series. Type converters fill property-grid drop-downs with the data list names
 * of a series' instrument, or with the axes of a chart area, and turn typed names back into
 * values. Title measures its rotated text, adds margins and padding, and places the text inside
 * its bounds by docking side and alignment; any layout change makes the parent chart area
 * recalculate. Stacked100AreaSeriesView stacks each value as a share of the total and builds one
 * closed polygon per series. A legend designer and a field-or-expression property editor serve the
 * designer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using System.Windows.Forms;
using GarteTo.Framework;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Expressions;
using GarteTo.Framework.Model;
using GarteTo.Framework.Model.Design;
using GarteTo.Framework.Serialization;
using GarteTo.Framework.Utilities;
using GarteTo.Framework.Licensing;
using GarteTo.Framework.Localization;
using System.ComponentModel;
using GarteTo.Charts;
using GarteTo.Instrumentation.Model;
using GarteTo.Instrumentation.Model.Design;
using GarteTo.Instrumentation.Styles;
using GarteTo.Framework.Expressions.Design;
using GarteTo.Instrumentation;
using System.Runtime.InteropServices;

namespace GarteTo.Charts.Design {
	/// <summary>
	/// This class is used to show the data source editing components.
	/// </summary>
	[ExcludeDocumentation]
	[ComVisible(true)]
	public class DataSourceConverter : TypeConverter {
		#region Fields

		/// <summary>
		/// Placeholder for "no data list". ConvertTo and ConvertFrom substitute it for null, and
		/// GetStandardValues always lists it first.
		/// </summary>
		private static string noneString = "[None]";

		#endregion

		#region Methods

		/// <summary>
		/// Finds an instrument only when the edited object is a Series. For any other object or a
		/// null context it returns null, and the drop-down then holds only the placeholder.
		/// </summary>
		Instrument GetInstrument(ITypeDescriptorContext context) {
			Instrument instrument = null;
			if (context != null && context.Instance != null) {
				object obj = context.Instance;
				if (obj is Series) {
					instrument = (obj as Series).Instrument;
				}
			}
			return instrument;
		}

		/// <summary>
		/// TypeConverter.CanConvertTo
		/// </summary>
		public override bool CanConvertTo(ITypeDescriptorContext context, Type type) {
			if (type == typeof(string)) {
				return true;
			}
			return base.CanConvertTo(context, type);
		}

		/// <summary>
		/// Convert value to string
		/// </summary>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) {
			// Strings pass through unchanged, other objects use ToString, and null becomes the
			// placeholder, so the grid never shows an empty cell for an unset source.
			if (destinationType == typeof(string)) {
				string valueString = null;
				if (value != null) {
					if (value is string) {
						valueString = (string)value;
					} else {
						valueString = value.ToString();
					}
				}
				if (valueString == null) {
					valueString = noneString;
				}
				return valueString;
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}

		/// <summary>
		/// TypeConverter.CanConvertFrom
		/// </summary>
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type type) {
			if (type == typeof(string)) {
				return true;
			}
			return base.CanConvertTo(context, type);
		}
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) {
			// Null becomes the placeholder. Any string is returned as typed, even a name that is
			// not in the list, which matches GetStandardValuesExclusive returning false.
			if (value == null) {
				return noneString;
			}
			if (value is string) {
				return (string)value;
			}
			return base.ConvertFrom(context,culture,value);
		}

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context) {
			return true;
		}
		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context) {
			// False lets the user type a name that is not among the listed data lists.
			return false;
		}
		public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context) {
			// Builds the drop-down: the placeholder first, then the instrument data context's list
			// names in the order GetDataListNames returns them. For example, lists "Sales" and
			// "Costs" give the choices placeholder, "Sales", "Costs".
			ArrayList arrayList = new ArrayList();
			arrayList.Add(noneString);
			Instrument instrument = GetInstrument(context);
			if (instrument != null && instrument.DataContext != null) {
				string[] listNames = instrument.DataContext.GetDataListNames();
				arrayList.AddRange(listNames);
			}
			return new StandardValuesCollection(arrayList);
		}
		#endregion
	}
}
namespace GarteTo.Charts
{
	/// <summary>
	/// This class represents a title of ChartArea.
	/// <para>It has relative positioning (<see cref="Title.DockingType"/>)  and is automatically  positioned within ChartArea.
	/// It can be used as a class for an axis caption or a chart caption. Depending on  given properties, a title can be located inside or outside
	///  the chart area. It has text and some properties to define how text  will be displayed and positioned like text angle,
	///  text alignment, font, visual margin and padding (from the left, right, top, bottom)  and so on.
	/// </para>
	/// </summary>
	[Designer(typeof(Design.TitleDesigner), typeof(ElementDesigner))]
	[ToolboxImage(typeof(Title))]
	[ComVisible(true)]
	public class Title : SimpleRectangleElement , IDockable {
		string text = String.Empty;
	
		/// <summary>
		/// Sets/gets  text  of the title
		/// </summary>
		[DefaultValue("")]
		[LocalizableDescription("Charts.Description", "Title.Text", "Determines the text title.")]
		[XSerializable]
		[Category("Appearance")]
		public string Text {
			get {
				return text;
			}
			// Title setters share one pattern: only a real change triggers the chart area
			// recalculation that redoes docked layout, followed by a repaint.
			set {
				if (text != value) {
					text = value;
					this.ChartAreaUpdate();
					Invalidate();
				}
			}
		}

		FontDescriptor font = null;
		/// <summary>
		/// Sets/gets the Font object that is used for text drawing.
		/// </summary>
		[XSerializable]
		[LocalizableDescription("Charts.Description", "Title.Font", "Determines the font used to display text in the title.")]
		[Category("Appearance")]
		public FontDescriptor Font {
			get {
				// With no explicit font, the getter returns the style's font. So Font can be
				// non-null while ShouldSerializeFont reports false, and ResetFont brings the style
				// font back.
				if(font == null) {
					Style style = this.GetStyle();
					if(style != null) {
						 return style.Font;
					}
				}
				return font;
			}

			set {
				if (font != value) {
					font = value;
					this.ChartAreaUpdate();
					Invalidate();
				}
			}
		}

		/// <exclude/>
		[ExcludeDocumentation, EditorBrowsable(EditorBrowsableState.Never)]
		public bool ShouldSerializeFont() {
			// Only an explicitly assigned font is serialized; a font inherited from the style is
			// not.
			return font != null;
		}

		/// <exclude/>
		[ExcludeDocumentation, EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetFont() {
			Font = null;
		}

		Fill textFill = new SolidFill(Color.Black);
		/// <summary>
		/// Sets/gets the Fill object that is used for text drawing.
		/// </summary>
		[XSerializable]
		[LocalizableDescription("Charts.Description", "Title.TextFill", "Determines the Fill object that is used for text drawing.")]
		[Category("Appearance")]
		[Calculable]
		public Fill TextFill {
			get {
				return textFill;
			}

			set {
				if (textFill != value) {
					// Stores whatever Atom.GetImmutableOrNull returns for the value, as a Fill.
					// Only a repaint follows, because the text fill does not change the title's
					// size.
					textFill = Atom.GetImmutableOrNull(value) as Fill;
					Invalidate();
				}
			}
		}

		Margins margins = Margins.Empty;
		/// <summary>
		/// Sets/gets title margins.
		/// </summary>
		[XSerializable]
		[DefaultValue(typeof(Margins), "0;0;0;0")]
		[Category("Geometry")]
		[LocalizableDescription("Charts.Description", "Title.Margins", "Determines title margins.")]
		public Margins Margins {
			get {
				return margins;
			}

			set {
				if (margins != value) {
					margins = value;
					this.ChartAreaUpdate();
					Invalidate();
				}
			}
		}

		Margins padding = Margins.Empty;
		/// <summary>
		/// Sets/gets title padding.
		/// </summary>
		[LocalizableDescription("Charts.Description", "Title.Padding", "Determines title padding.")]
		[DefaultValue(typeof(Margins), "0;0;0;0")]
		[Category("Geometry")]
		[XSerializable]
		public Margins Padding {
			get {
				return padding;
			}

			set {
				if (padding != value) {
					padding = value;
					this.ChartAreaUpdate();
					Invalidate();
				}
			}
		}


		double textAngle = 0.0;
		/// <summary>
		/// Sets/gets the text angle.
		/// </summary>
		[Category("Geometry")]
		[XSerializable]
		[LocalizableDescription("Charts.Description", "Title.TextAngle", "Determines text rotation angle.")]
		[DefaultValue(0)]
		public double TextAngle {
			get {
				return textAngle;
			}
			set {
				// The change test uses the value reduced modulo 360 and rounded to two decimals.
				// For example, 370.004 compares as 10.0, so setting it while textAngle is 10.0
				// does nothing.
				double angle = System.Math.Round(value%360,2);
				if (textAngle != angle) {
					textAngle = value;
					this.ChartAreaUpdate();
					Invalidate();
				}
			}
		}

		DockingType dockingType = DockingType.None;
		/// <summary>
		/// Sets/gets the docking type of the title to chart area.
		/// </summary>
		[Category("Behaviour")]
		[LocalizableDescription("Charts.Description", "Title.DockingType", "Determines a docking type of the title to chart area.")]
		[DefaultValue(DockingType.None)]
		[XSerializable]
		public DockingType DockingType {
			get {
				return dockingType;
			}
			set {
				if (dockingType != value) {
					dockingType = value;
					this.ChartAreaUpdate();
					Invalidate();
				}
			}
		}


		DockingStyle dockingStyle = DockingStyle.Inside;
		/// <summary>
		/// Sets/gets the positioning style of the title to chart area.
		/// </summary>
		[DefaultValue(DockingStyle.Inside)]
		[XSerializable]
		[Category("Behaviour")]
		[LocalizableDescription("Charts.Description", "Title.DockingStyle", "Determines the positioning relative to chart area.")]
		public DockingStyle DockingStyle {
			get {
				return dockingStyle;
			}
			set {
				if (dockingStyle != value) {
					dockingStyle = value;
					this.ChartAreaUpdate();
					Invalidate();
				}
			}
		}
			
		StringAlignment alignment = StringAlignment.Center;
		/// <summary>
		/// Sets/gets alignment.
		/// </summary>
		[Category("Appearance")]
		[XSerializable]
		[LocalizableDescription("Charts.Description", "Title.Alignment", "Determines element alignment.")]
		public StringAlignment Alignment {
			get {
				return alignment;
			}

			set {
				if (alignment != value) {
					alignment = value;
					this.ChartAreaUpdate();
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Always reports true, and the setter discards anything assigned. Hidden from the property
		/// grid.
		/// </summary>
		[Browsable(false)]
		public bool RecalculateAll {
			get {
				return true;
			}
			set {
			}
		}

		/// <summary>
		/// Total size (rotated text box plus margins plus padding) from the latest Calculate.
		/// OnPaint and GetSize read it, so their results are only as current as the last
		/// calculation.
		/// </summary>
		Vector containSize = Vector.Empty;
		/// <summary>
		/// Method of recalculation the title.
		/// </summary>
		protected override void Calculate() {
			// The text box stays empty when Text or Font is null. Otherwise it is measured with a
			// GDI font that is disposed right away, then enlarged to its rotated bounding box
			// before margins and padding are added.
			base.Calculate();
			Vector textSize = Vector.Empty;
			if (Text != null && Font != null) {
				using (Font font = Font.GetFont()) {
					textSize = GraphicsUtilites.MeasureText(this.text, font);
				}
			}
			textSize = GetRotatedRectangleSize(textSize, TextAngle);
			containSize = textSize + Margins.Size + Padding.Size;
			// Only an undocked title sizes itself. A docked title keeps the bounds it was given,
			// for example through SetBounds.
			if(DockingType == DockingType.None) {
				this.Size = containSize;
			}
		}

		/// <summary>
		/// Procedure for drawing a title.
		/// </summary>
		public override void OnPaint(PaintArguments args, Fill fill, Stroke stroke) {
			base.OnPaint(args, fill, stroke);
			VectorRectangle bounds = Bounds;
			// Padding comes off the outer bounds for the frame and background. Margins then come
			// off that rectangle to give the text area.
			VectorRectangle rect = bounds.Shrink(Padding);
			args.Stream.DrawRectangle(stroke, rect);
			args.Stream.FillRectangle(fill, rect);

			VectorRectangle textRect = rect.Shrink(Margins);
			Vector textLocation = Vector.Empty;
			// textLocation is the point handed to DrawText. Center alignment always uses the
			// text-area center. Near and Far move it along the docking edge by half the cached
			// size: X for Top and Bottom, Y for Left and Right. For example, Top docking, Near,
			// textRect.Left 10 and containSize.X 80 give x = 50. Undocked titles stay centred for
			// every alignment.
			switch (Alignment) {
				case StringAlignment.Center:
					textLocation = textRect.Center;
				break;
				case StringAlignment.Far://Right/Bottom
					switch(DockingType) {
						case DockingType.None:
							textLocation = textRect.Center;
						break;
						case DockingType.Left:
							Vector center = textRect.Center;
							textLocation = new Vector(center.X, textRect.Bottom - containSize.Y/2 );
						break;
						case DockingType.Top:
							textLocation = new Vector(textRect.Right - containSize.X/2, textRect.Center.Y);
						break;
						case DockingType.Right:
							Vector center1 = textRect.Center;
							textLocation = new Vector(center1.X, textRect.Bottom - containSize.Y/2);
						break;
						case DockingType.Bottom:
							textLocation = new Vector(textRect.Right - containSize.X/2, textRect.Center.Y);
						break;
					}
				break;
				case StringAlignment.Near://Left/Top
					switch(DockingType) {
						case DockingType.None:
							textLocation = textRect.Center;
						break;
						case DockingType.Left:
							Vector center = textRect.Center;
							textLocation = new Vector(center.X, textRect.Top + containSize.Y/2);
						break;
						case DockingType.Top:
							textLocation = new Vector(textRect.Left + containSize.X/2, textRect.Center.Y);
						break;
						case DockingType.Right:
							Vector center1 = textRect.Center;
							textLocation = new Vector(center1.X, textRect.Top + containSize.Y/2 );
						break;
						case DockingType.Bottom:
							textLocation = new Vector(textRect.Left + containSize.X/2, textRect.Center.Y);
						break;
					}
				break;
			}
			args.Stream.DrawText(Text, Font, TextFill, textLocation, TextAngle);
		}

		/// <summary>
		/// Gets the size depending of DockingType.
		/// </summary>
		public double GetSize() {
			// The thickness the title takes along its docking axis: height for Top or Bottom,
			// width for Left or Right, and 0 when undocked. For example, containSize 120×30 docked
			// Top returns 30.
			double result = 0;
			switch (DockingType) {
				case DockingType.Top:
				case DockingType.Bottom:
					result = containSize.Y;
				break;
				case DockingType.Left:
				case DockingType.Right:
					result = containSize.X;
				break;
				default:
				break;
			}
			return result;
		}

		/// <summary>
		/// Sets rect of the title.
		/// </summary>
		public void SetBounds(VectorRectangle bounds) {
			Bounds = bounds;
		}

		/// <summary>
		/// Get the size of the rotated rectangle.
		/// </summary>
		protected static Vector GetRotatedRectangleSize(Vector vector, double angle) {
			// Bounding box of a w×h rectangle turned by the angle in degrees: width = w|cos| +
			// h|sin|, height = h|cos| + w|sin|. For example, 100×20 at 90° gives 20×100, and at 0°
			// it stays 100×20.
			double radAngle = Vector.ToRadians(angle);
			double absSin = System.Math.Abs(System.Math.Sin(radAngle));
			double absCos = System.Math.Abs(System.Math.Cos(radAngle));
			double newWidth = vector.X*absCos + vector.Y*absSin;
			double newHeight = vector.Y*absCos + vector.X*absSin;
			return new Vector(newWidth, newHeight);
		}

		/// <summary>
		/// Showing or hiding the title also triggers a chart area recalculation, the same path the
		/// property setters use.
		/// </summary>
		protected override void OnVisibleChanged() {
			ChartAreaUpdate();
		}

		void ChartAreaUpdate() {
			// Does nothing when the parent is not a ChartArea, so changes made before attaching
			// only lead to a repaint.
			ChartArea area = Parent as ChartArea;
			if(area != null) {
				area.Recalculate();
			}
		}
	}
}
namespace GarteTo.Charts
{
	/// <summary>
	/// Class used for displaying area series.
	/// </summary>
	[ComVisible(true)]
	public class Stacked100AreaSeriesView : AreaSeriesViewBase {

		/// <summary>
		/// Auto by default. Passed to Stacked100BarSeriesView.GetValueAxisCoordinate for every
		/// stacked value, and a change raises OnSeriesViewChanged.
		/// </summary>
		SmartValue topValue = SmartValue.Auto;
		/// <summary>
		/// Sets/gets top point of the displayed elements.
		/// </summary>
		[DefaultValue(typeof(SmartValue), "Auto")]
		[XSerializable]
		[LocalizableDescription("Charts.Description", "Stacked100AreaSeriesView.TopValue", "Determines top point of the displayed elements.")]
		[Category("Behaviour")]
		public SmartValue TopValue {
			get {
				return topValue;
			}
			set {
				if (topValue != value) {
					topValue = value;
					OnSeriesViewChanged(new EventArgs());
				}
			}
		}

		/// <summary>
		/// Calculates minimum and maximum values.
		/// </summary>
		public override Bounds GetBounds(Series series, AxisType axisType, Series[] allSeries) {
			// Argument-axis bounds come from the base view. Value-axis bounds are computed over
			// every series of this view type; a null allSeries returns a default Bounds.
			if (axisType == AxisType.Argument) {
				return base.GetBounds(series, axisType, allSeries);
			}
			Bounds result = new Bounds();
			if (allSeries != null) {
				result = AxisSeriesView.CalculateStacked100ValueBounds(GetSeries(allSeries, this.GetType()));
			}
			return result;
		}

		/// <summary>
		/// Creates a copy of the Stacked100AreaSeriesView object.
		/// </summary>
		public override SeriesView Clone() {
			// The copy takes the stored fill, stroke and TopValue.
			Stacked100AreaSeriesView clone = new Stacked100AreaSeriesView();
			clone.Fill = StoredFill;
			clone.Stroke = StoredStroke;
			clone.TopValue = TopValue;
			return clone;
		}
		#region Drawing settings

		/// <summary>
		/// Creates the element.
		/// </summary>
		protected override void CreateElementForSeries(ChartArea area, Series series, AreaSeriesViewPoint[] items) {
			// Builds a closed outline in a 2×count array. The first half is the current stack base
			// read right to left (items reversed); the second half is the new top edge read left
			// to right. For example, with count 3, vectors[0..2] hold the base points of items 2,
			// 1, 0, and vectors[3..5] hold the top points of items 0, 1, 2.
			Stacked100AreaSeriesView seriesView = series.View as Stacked100AreaSeriesView;
			int count = items.Length;
			Vector[] vectors = new Vector[count * 2];
			// A failing GetPoint records the exception on the series. Slots not yet filled stay at
			// their default, and drawing continues.
			try {
				for (int i = 0; i < count; i++) {
					vectors[i] = series.GetPoint(items[count - 1 - i].Argument, items[count - 1 - i].Value);
				}
			} catch (InvalidOperationException e) {
				series.Error = e;
			}
			// Every entry must be a SeriesValue with a non-negative value, otherwise an exception
			// is thrown.
			for (int k = 0; k < series.Values.Count; k++) {
				SeriesValue value = series.Values[k] as SeriesValue;
				if (value == null) {
					throw ChartExceptionBuilder.SeriesValueDoesNotContainsProperty("Value");
				}

				if(value.Value < 0) {
					throw ChartExceptionBuilder.NegativeValueException();
				}

				// For each item whose argument matches, the value is turned into its share of the
				// stack and added to items[i].Value. The segment from the old top to the new top
				// is registered for that value. If several items share the argument, each of them
				// is raised.
				double argument = series.GetArgumentBySeriesValue(value);
				for (int i = 0; i < count; i++) {
					if (items[i].Argument == argument) {
						Vector vector1 = series.GetPoint(argument, items[i].Value);
						double value1 = Stacked100BarSeriesView.GetValueAxisCoordinate(TopValue, items[i].SumValues, ((IScale)series.ValueAxis).Maximum, value.Value);
						// items[i].Value is updated in place, so the second loop below reads the
						// raised tops.
						items[i].Value = value1 + items[i].Value;
						Vector vector2 = series.GetPoint(argument, items[i].Value);
						seriesView.AddSeriesValueSegment(value, new Segment(vector1, vector2));
					}
				}
			}
			try {
				for (int i = 0; i < count; i++) {
					vectors[count + i] = series.GetPoint(items[i].Argument, items[i].Value);
				}
			} catch (InvalidOperationException e) {
				series.Error = e;
			}
			// Existing elements are cleared so that only the newly built polygon remains.
			series.ClearElements();
			series.AddElement(seriesView.GetElement(vectors,series.PaletteIndex));
			
		}
		#endregion
	}
}
namespace GarteTo.Charts.Design {
	/// <summary>
	/// This class is used to show the Axis editing components.
	/// </summary>
	[ExcludeDocumentation]
	[ComVisible(true)]
	public class AxisConverter : TypeConverter {
		#region Methods

		/// <summary>
		/// Takes the chart area from a Series or uses the ChartArea itself. Otherwise it returns
		/// null, so ConvertFrom yields null and the axis list stays empty.
		/// </summary>
		ChartArea GetChartArea(ITypeDescriptorContext context) {
			ChartArea chartArea = null;
			if (context != null && context.Instance != null) {
				object obj = context.Instance;
				if (obj is Series) {
					chartArea = (obj as Series).ChartArea;
				} else if (obj is ChartArea) {
					chartArea = (ChartArea)obj;
				}
			}
			return chartArea;
		}

		/// <summary>
		/// TypeConverter.CanConvertTo
		/// </summary>
		public override bool CanConvertTo(ITypeDescriptorContext context, Type type) {
			if (type == typeof(string)) {
				return true;
			}
			return base.CanConvertTo(context, type);
		}

		/// <summary>
		/// TypeConverter.ConvertTo
		/// </summary>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) {
			// The value is cast to Axis; when converting to string, the axis name is shown.
			Axis axis = (Axis)value;
			if (destinationType == typeof(string) && axis != null) {
				return axis.Name;
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}

		/// <summary>
		/// TypeConverter.CanConvertFrom
		/// </summary>
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type type) {
			if (type == typeof(string)) {
				return true;
			}
			return base.CanConvertTo(context, type);
		}

		/// <summary>
		/// TypeConverter.ConvertFrom
		/// </summary>
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) {
			// Returns the first element that is an Axis and has the typed name. An unmatched name,
			// or no chart area, yields null instead of an error.
			if (value is string) {
				ChartArea chartArea = GetChartArea(context);
				if (chartArea != null) {
					foreach (Element element in chartArea.Elements) {
						if (element.Name == (string)value && element is Axis) {
							return element;
						}						
					}
				}
				return null;
			}
			return base.ConvertFrom(context, culture, value);
		}


		/// <summary>
		/// TypeConverter.GetStandardValuesSupported
		/// </summary>
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context) {
			return true;
		}

		/// <summary>
		/// TypeConverter.GetStandardValuesExclusive
		/// </summary>
		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context) {
			return false;
		}
 
		/// <summary>
		/// TypeConverter.GetStandardValues
		/// </summary>
		public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context) {
			// Lists the axis objects themselves; the grid shows them as names through ConvertTo.
			ArrayList arrayList = new ArrayList();
			ChartArea chartArea = GetChartArea(context);
			if (chartArea != null) {
				Axis[] axes = chartArea.GetAxes();
				arrayList.AddRange(axes);
			}
			return new StandardValuesCollection(arrayList);
		}
		#endregion
	}
}
namespace GarteTo.Charts.Windows.Forms { 
	/// <exclude/>
	[ExcludeDocumentation]
	[ComVisible(true)]
	public class ChartLicenseProvider : GarteToLicenseProvider {}
}
namespace GarteTo.Charts
{
	/// <summary>
	/// Represents a value information.
	/// </summary>
	[ExcludeDocumentation]
	[ComVisible(true)]
	public class SeriesValueInfo {
		/// <summary>
		/// Both references are checked for null in the constructor and cannot be changed
		/// afterwards, so the properties never return null.
		/// </summary>
		SeriesValue seriesValue;
		Series series;

		/// <exclude/>
		public SeriesValue SeriesValue {
			get {
				return seriesValue;
			}
		}

		/// <exclude/>
		public Series Series {
			get {
				return series;
			}
		}

		/// <exclude/>
		public SeriesValueInfo(SeriesValue seriesValue, Series series) {
			if (seriesValue == null) {
				throw ExceptionBuilder.ArgumentNull("seriesValue");
			}
			if (series == null) {
				throw ExceptionBuilder.ArgumentNull("series");
			}
			this.seriesValue = seriesValue;
			this.series = series;
		}
	}
}
namespace GarteTo.Charts.Design
{
	/// <summary>
	/// Provides methods to design the Legend element.
	/// </summary>
	[ExcludeDocumentation]
	[ComVisible(true)]
	public class LegendDesigner : InstrumentationElementDesigner
	{
		/// <summary>
		/// Gets the legend to design.
		/// </summary>
		public Legend Legend
		{
			get
			{
				return (Legend)Element;
			}			
		}

		/// <summary>
		/// Indicates is parent valid for  view.
		/// </summary>
		public override bool IsValidParent(ICompositeElement parent) {
			// A legend can only be placed inside a ChartArea.
			if (parent is ChartArea) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// Transforms to mouse move to position.
		/// </summary>
		public override void DragNew(Vector startPoint, Vector endPoint) {
			// A newly dragged legend is centred on the release point; the start point is not used.
			Legend.Center = endPoint;				
		}	
	}
}
namespace GarteTo.Charts.Design
{
	/// <summary>
	/// Lists an expression entry followed by the field names of a DesignSeries' data source and
	/// data member. Choosing the entry opens an expression editor; any other choice is returned as
	/// is.
	/// </summary>
	internal class DesignSeriesPropertyEditor : DataPropertyEditor {
		private static string expressionString = "Expression...";
		/// <summary>
		/// Set by GetProperties and read by GetValue, so the expression path depends on
		/// GetProperties having run first with a DesignSeries instance.
		/// </summary>
		private DesignSeries series;

		protected override string[] GetProperties(ITypeDescriptorContext context) {
			ArrayList itemList = new ArrayList();

			itemList.Add(expressionString);
			if (context != null && context.Instance != null) {
				series = context.Instance as DesignSeries;
				if (series != null) {					
					itemList.AddRange(SeriesDataBindingHelper.GetPropertyNames(series.DataSource, series.GetDataMember()));
				}
			}
			return itemList.ToArray(typeof(string)) as string[];
		}
		protected override string GetValue(string selectedItem, string oldValue) {
			// A null selection, or the series' none marker, both map to DesignSeries.NoneString.
			if (selectedItem == null || selectedItem == DesignSeries.NoneString) {
				return DesignSeries.NoneString;
			}
			if (selectedItem == expressionString) {
				using (ExpressionEditorForm form = new ExpressionEditorForm(new InternalExpressionDataService(series.DataSource, series.GetDataMember()))) {

					// The none marker opens the editor with an empty expression. Cancelling keeps
					// the old value, and the using block disposes the form either way.
					if (oldValue == DesignSeries.NoneString) {
						form.Expression = String.Empty;
					} else {
						form.Expression = oldValue;
					}

					if (form.ShowDialog() == DialogResult.OK) {
						return form.Expression;
					} else {
						return oldValue;
					}
				}
			} else {
				return selectedItem;
			}
		}
	}
}
