/*
 * Shared logic for bar-style series views. CreateElements(ChartArea) collects the area's series
 * that are not yet painted and whose view has the same concrete type. It groups them by argument
 * axis, builds an ArgumentValuesMap for each group and passes it to the subclass's abstract
 * CreateElements, which lays out the rectangles. Subclasses turn each rectangle into a shape
 * through GetElement, which picks a primitive from ViewType, applies the palette fill and stroke,
 * and can overlay ColumnImage sized by ImageSizeMode. Legend badges go through the same GetElement
 * path, and the StartValue, ColumnImage, AreaWidth and ViewType setters raise OnSeriesViewChanged.
 */
using GarteTo.Charts.Design;
using System.Collections;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Design;
using System.Runtime.InteropServices;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Localization;
using GarteTo.Framework.Model;
using GarteTo.Framework.Serialization;
using GarteTo.Instrumentation.Model;
using System.ComponentModel;

namespace GarteTo.Charts
{
    /// <summary>
	/// Represents a base class for the <see cref="BarSeriesView"/>, <see cref="StackedBarSeriesView">StackedBarSeriesView</see> classes.
	/// </summary>
	[ComVisible(true)]
    [SuppressMessage("Microsoft.Design", "CA1044:PropertiesShouldNotBeWriteOnly")]
    public abstract class BarSeriesViewBase : AxisSeriesView
    {
        /// <summary>
        /// Starts as SmartValue.Auto, matching the DefaultValue attribute on StartValue.
        /// </summary>
        private SmartValue startValue = SmartValue.Auto;
        private Image columnImage;
        /// <summary>
        /// Fraction of one argument unit that a bar occupies; the setter keeps it in [0, 1]. With
        /// the default 0.8 and argument 3, StackedBarSeriesView spans the bar from 2.6 to 3.4.
        /// </summary>
        private double areaWidth = 0.8;
        /// <summary>
        /// Has no initializer, so it starts at the enum's default value.
        /// </summary>
        private ViewType viewType;
        private ImageSizeMode imageSizeMode = ImageSizeMode.Scale;
        
        protected BarSeriesViewBase()
        {
        }

        /// <summary>
        /// Creates points for elements.
        /// </summary>
        /// <param name="map">Map.</param>
        /// <param name="area">ChartArea instance.</param>
        protected abstract void CreateElements(ArgumentValuesMap map, ChartArea area);
        
        /// <summary>
        /// Gets or sets a value of a start value of a bar.
        /// </summary>
        /// <remarks>
        /// <para>This property determines a start value of a bar. I.e. if the value of the
        /// series in the point is 5 and the property is <b>1</b>, then the bar will be
        /// drawn from 1 up to 5. If this property equals <see cref="SmartValue.Auto">auto</see>
        /// then series' minimal value of series values will be used instead.</para>
        /// </remarks>
        [Calculable]
        [TypeConverter(typeof(SmartValueAxisMaxValueConverter))]
        [DefaultValue(typeof(SmartValue), "Auto")]
        [LocalizableDescription("Charts.Description", "BarSeriesViewBase.StartValue", "A value from which the bar should be build.")]
        [XSerializable]
        [Category("Geometry")]
        public SmartValue StartValue
        {
            get { return startValue; }
            set
            {
                // The comparison comes before the assignment, so setting the same value raises no
                // change event.
                if (startValue != value)
                {
                    startValue = value;
                    OnSeriesViewChanged(new EventArgs());
                }
            }
        }

        /// <summary>
        /// Gets or sets the image that is displayed in the series element.
        /// </summary>
        [Editor(typeof(ImageEditor), typeof(UITypeEditor))]
        [LocalizableDescription("Charts.Description", "BarSeriesViewBase.ColumnImage", "Determines the image that is displayed in the series element.")]
        [XSerializable]
        [Category("Appearance")]
        public Image ColumnImage
        {
            get
            {
                return columnImage;
            }
            set
            {
                // This setter has no equality check, so every assignment raises the change event,
                // including the same image or null.
                columnImage = value;
                OnSeriesViewChanged(new EventArgs());                
            }
        }
        
        /// <summary>
        /// Gets or sets value determine width of a certain element in area.
        /// </summary>
        [Category("Geometry")]
        [XSerializable]
        [LocalizableDescription("Charts.Description", "BarSeriesViewBase.AreaWidth", "Determines the relative width of an element.")]
        [DefaultValue(0.8)]
        public double AreaWidth
        {
            get
            {
                return areaWidth;
            }
            set
            {
                if (areaWidth != value)
                {
                    // The range check runs only when the value differs. Both ends are allowed, so
                    // 0 and 1 pass and 1.01 throws.
                    if (value < 0 || value > 1)
                        throw GarteTo.Framework.ExceptionBuilder.ArgumentOutOfSpecificRange("AreaWidth", 0, 1);
                    areaWidth = value;
                    OnSeriesViewChanged(new EventArgs());
                }
            }
        }
        
        /// <summary>
        /// Selects the primitive that GetElement builds; its switch handles Bar, RoundedBar, Bar3D,
        /// Cylinder, Brick and Pyramide.
        /// </summary>
        [Category("Appearance")]
        [DefaultValue(ViewType.Bar)]
        [XSerializable]
        [LocalizableDescription("Charts.Description", "BarSeriesViewBase.ViewType", "Determines a type of displaying element.")]
        public ViewType ViewType
        {
            get
            {
                return viewType;
            }
            set
            {
                if (viewType != value)
                {
                    viewType = value;
                    OnSeriesViewChanged(new EventArgs());
                }
            }
        }

        /// <summary>
        /// Stretch makes the column image fill the whole bar area. Any other mode keeps the image's
        /// aspect ratio and fits it to the bar's length, as CreatePicture shows.
        /// </summary>
        [XSerializable]
        [LocalizableDescription("Charts.Description", "BarSeriesViewBase.ImageSizeMode", "Determines zoom mode of the picture that is displayed in the series element.")]
        [DefaultValue(ImageSizeMode.Scale)]
        [Category("Appearance")]
        public ImageSizeMode ImageSizeMode
        {
            get
            {
                return imageSizeMode;
            }
            set
            {
                if (imageSizeMode != value)
                {
                    imageSizeMode = value;
                }
            }
        }
        
        /// <summary>
        /// Bar views report support for per-value legend items, which PaintLegendValueBadge draws.
        /// </summary>
        public override bool IsValueLegendItemSupported
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Creates elements for the  series using series value bounds.
        /// </summary>
        /// <param name="area">Chart area instance.</param>        
        public override void CreateElements(ChartArea area)
        {
            // A null area is ignored rather than rejected.
            if (area == null)
                return;
            // Only series whose view has this same runtime type are gathered, so bar and stacked
            // bar series are laid out separately. Each one's value rectangles are cleared before
            // new elements are created.
            Series[] series = GetNotPaintedSeries(area, GetType());
            foreach(Series serie in series)
                ((BarSeriesViewBase)serie.View).ClearSeriesValueRectangles();

            // Series are grouped by argument axis. Hashtable enumeration order is not defined, so
            // the order in which the groups are laid out is not fixed.
            Hashtable seriesHashtable = CreateSeriesHashtable(series);
            foreach (DictionaryEntry seriesforAxis in seriesHashtable)
            {
                Series[] axisSeries = (Series[])((ArrayList)seriesforAxis.Value).ToArray(typeof(Series));
                // The map is built from this axis group only, so series on different argument axes
                // never share argument slots.
                ArgumentValuesMap map = CreateArgumentValuesMap(axisSeries);
                
                // Each series in the group is added to the area's paint context before its
                // elements are created.
                foreach(Series serie in axisSeries)
                    area.PaintContext.AddSeries(serie);
                
                // The subclass layout builds elements for every series in the group;
                // StackedBarSeriesView does this through each series' own view.
                CreateElements (map, area);
            }
        }
        
        /// <summary>
        /// Maps each argument Axis to an ArrayList of its series, kept in input order. Series with
        /// no argument axis are left out, and a null array gives an empty table.
        /// </summary>
        private Hashtable CreateSeriesHashtable(Series[] series)
        {
            Hashtable hashtable = new Hashtable();
            if (series != null)
            {
                for (int i = 0; i < series.Length; i++)
                {
                    Series cSeries = series[i];
                    Axis axis = cSeries.ArgumentAxis;
                    if (axis != null)
                    {
                        if (hashtable.ContainsKey(axis))
                        {
                            ArrayList values = hashtable[axis] as ArrayList;
                            values.Add(cSeries);
                        }
                        else
                        {
                            ArrayList values = new ArrayList();
                            values.Add(cSeries);
                            hashtable.Add(axis, values);
                        }
                    }
                }
            }
            return hashtable;
        }

        /// <summary>
        /// Creates the representation of the series view element for the defined area and value and paletteIndex
        /// </summary>
        /// <param name="area">The area.</param>
        /// <param name="value">The value.</param>
        /// <param name="paletteIndex">Viewpoint palette index</param>
        protected virtual Element GetElement(VectorRectangle area, double value, int paletteIndex)
        {
            // The rectangle is normalized first because callers build it from two projected
            // corners, and their order depends on the value's sign and the axis direction.
            area = area.GetPositiveRectangle();

            int elementPaletteIndex = paletteIndex;

            Element element = null;

            switch (ViewType)
            {
                case ViewType.Bar:
                {
                    GarteTo.Instrumentation.Model.Rectangle rectangle = new GarteTo.Instrumentation.Model.Rectangle();
                    rectangle.Center = area.Center;
                    rectangle.Size = area.Size;
                    element = rectangle;
                    break;
                }
                case ViewType.RoundedBar:
                {
                    RoundedRectangle roundedRectangle = new RoundedRectangle();
                    roundedRectangle.Center = area.Center;
                    roundedRectangle.Size = area.Size;
                    
                    // The corner radius is a sixth of the bar's thickness across the value axis.
                    // With a vertical value axis the width is used, so a 30-wide bar gets radius
                    // 5.
                    if (Series.ValueAxis.Direction == AxisDirection.Y)
                    {
                        roundedRectangle.Radius = area.Size.Width / 6;
                    }
                    else
                    {
                        roundedRectangle.Radius = area.Size.Height / 6;
                    }
                    element = roundedRectangle;
                    break;
                }
                case ViewType.Bar3D:
                {                    
                    // The 3D depth offsets are fixed at 20 here; PaintBadge uses smaller ones for
                    // legend badges.
                    element = new PseudoBar(area, GetPaletteColor(elementPaletteIndex), 20, 20);
                    break;
                }
                case ViewType.Cylinder:
                {                    
                    // The cylinder is vertical when the value axis runs along Y.
                    if (Series.ValueAxis != null)
                        element = new PseudoCylinder(area, GetPaletteColor(elementPaletteIndex),  Series.ValueAxis.Direction == AxisDirection.Y);
                    break;
                }
                case ViewType.Brick:
                {
                     // Which brick faces are drawn depends on the sign of the value; see
                     // CreateBrick.
                     element = CreateBrick(area, value);
                    break;
                }
                case ViewType.Pyramide:
                {                   
                    element = CreatePyramide(area, value);
                    break;
                }
            }

            // Fill and stroke come from the palette index for every view type and are set after
            // the shape is built.
            element.Fill = GetPaletteFill(paletteIndex);
            element.Stroke = GetPaletteStroke(paletteIndex);

            // With a column image, the shape and the picture are wrapped in one Group, shape
            // first, so the picture sits over it.
            if (ColumnImage != null)
            {
                Group group = new Group();
                group.Elements.Add(element);
                group.Elements.Add(CreatePicture (area, value));
                return group;
            }
            else return element;
        }

        private Picture CreatePicture(VectorRectangle area, double value)
        {
            Picture picture = new Picture();
            picture.Center = area.Center;

            // The image is cloned so that RotateFlip below leaves the shared ColumnImage
            // untouched.
            Image img = (Image)ColumnImage.Clone();

            // The rotation follows the bar's direction. A negative vertical bar turns the image
            // 180 degrees, and horizontal bars turn it 90 degrees when non-negative and 270 when
            // negative. A non-negative vertical bar keeps the image as it is.
            if (Series != null && Series.ValueAxis != null && Series.ValueAxis.Direction == AxisDirection.Y && value < 0) 
                img.RotateFlip(RotateFlipType.Rotate180FlipNone);
            if (Series != null && Series.ValueAxis != null && Series.ValueAxis.Direction == AxisDirection.X && value < 0)
                img.RotateFlip(RotateFlipType.Rotate270FlipNone);
            if (Series != null && Series.ValueAxis != null && Series.ValueAxis.Direction == AxisDirection.X && value >= 0)
                img.RotateFlip(RotateFlipType.Rotate90FlipNone);

            picture.Image = img;
            
            // Stretch ignores the image's aspect ratio.
            if (ImageSizeMode == ImageSizeMode.Stretch) 
                picture.Size = area.Size;
            else
            {
                Vector size = new Vector();
                // Other modes keep the aspect ratio and match the bar's length. With a vertical
                // value axis, a 40x80 image in a 200-high bar becomes 40*(200/80) = 100 wide and
                // 200 high.
                if (Series != null && Series.ValueAxis != null && Series.ValueAxis.Direction == AxisDirection.Y)
                {
                    size.Height = area.Size.Height;
                    size.Width = ColumnImage.Width * (area.Size.Height / ColumnImage.Height);
                }
                else
                {
                    // For horizontal bars the image was turned 90 or 270 degrees, so its original
                    // width becomes the on-screen height. A 40x80 image in a 200-wide bar gets
                    // height 40*(200/80) = 100, which keeps the turned image's proportions.
                    size.Height = ColumnImage.Width * (area.Size.Width / ColumnImage.Height);
                    size.Width = area.Size.Width;
                }
                picture.Size = size;
            }
            return picture;
        }

        private Brick CreateBrick (VectorRectangle area, double value)
        {
            Brick brick = new Brick();
            brick.Center = area.Center;
            brick.Size = area.Size;

            if (Series.ValueAxis.Direction == AxisDirection.Y)
            {
                // The brick depth is a seventh of the bar's thickness, capped by its length and
                // truncated to int. Width 70 and height 40 give 10; width 70 and height 5 give 5.
                brick.EffectOffset = (int)Math.Min(area.Size.Width / 7, area.Size.Height);
                brick.DrawRight = true;
                brick.DrawLeft = true;

                // Only the end face away from the axis is drawn. A zero value enters neither
                // branch, so the top and bottom flags keep whatever the new Brick started with.
                if (value < 0)
                {
                    brick.DrawTop = false;
                    brick.DrawBottom = true;
                }
                if (value > 0)
                {
                    brick.DrawTop = true;
                    brick.DrawBottom = false;
                }
            }
            else
            {
                // Horizontal bars mirror this: the faces along the bar are always drawn, and the
                // sign picks the right or left end face.
                brick.EffectOffset = (int)Math.Min(area.Size.Height / 7, area.Size.Width);
                brick.DrawTop = true;
                brick.DrawBottom = true;

                if (value < 0)
                {
                    brick.DrawRight = false;
                    brick.DrawLeft = true;
                }
                if (value > 0)
                {
                    brick.DrawRight = true;
                    brick.DrawLeft = false;
                }
            }

            return brick;
        }

        private PolygonElement CreatePyramide(VectorRectangle area, double value)
        {
            Vector[] points = new Vector[3];
            // The triangle's base lies on the bar's start edge and its apex at the value end. A
            // non-negative vertical bar points up from the bottom edge and a negative one points
            // down from the top edge; horizontal bars point right or left in the same way.
            if (value >= 0)
            {
                if (Series != null && Series.ValueAxis != null && Series.ValueAxis.Direction == AxisDirection.Y)
                {
                    points[0] = area.BottomLeft;
                    points[1] = area.TopCenter;
                    points[2] = area.BottomRight;
                }
                else
                {
                    points[0] = area.BottomLeft;
                    points[1] = area.RightCenter;
                    points[2] = area.TopLeft;
                }
            }
            else
            {
                if (Series != null && Series.ValueAxis != null && Series.ValueAxis.Direction == AxisDirection.Y)
                {
                    points[0] = area.TopLeft;
                    points[1] = area.BottomCenter;
                    points[2] = area.TopRight;
                }
                else
                {
                    points[0] = area.TopRight;
                    points[1] = area.LeftCenter;
                    points[2] = area.BottomRight;
                }
            }
            return new PolygonElement(points);
        }
        
        protected virtual Element GetElement(VectorRectangle area, double value)
        {
            // Takes the next palette index, so elements built this way get their palette colors in
            // creation order.
            int elementPaletteIndex = GetNextElementIndex();
            return GetElement(area, value, elementPaletteIndex);
        }
        
        public override void PaintLegendBadge (GraphicStream graphicStream, VectorRectangle area)
        {
            // The series legend badge uses palette index 0 and value 0, so pyramids and pictures
            // take their non-negative orientation.
            PaintBadge (graphicStream, area, 0, 0);
        }
        
        
        public override void PaintLegendValueBadge(GraphicStream graphicStream, VectorRectangle area, int seriesValueIndex)
        {
            // The value's position in Series.Values serves as the palette index, and the value
            // itself drives the sign-dependent orientation.
            SeriesValue sValue = (SeriesValue)Series.Values[seriesValueIndex];
            PaintBadge (graphicStream, area, seriesValueIndex, sValue.Value);
        }

        private void PaintBadge (GraphicStream graphicStream, VectorRectangle area, int seriesValueIndex, double value)
        {
            if (graphicStream == null) return;

            Element element = null;            
            if (ColumnImage == null)
            {
                switch (ViewType)
                {
                    case ViewType.Bar3D:
                        // Without an image, a Bar3D badge uses a depth of a tenth of the badge's
                        // shorter side instead of GetElement's fixed 20; a 30x20 badge gets 2.
                        // This branch sets the fill but not the stroke.
                        double pseudoSize = Math.Min(area.Width, area.Height) / 10;

                        element = new PseudoBar(area, GetPaletteColor(seriesValueIndex), pseudoSize, pseudoSize);
                        element.Fill = GetPaletteFill(seriesValueIndex);
                        break;
                    default:
                        element = GetElement(area, value, seriesValueIndex);
                        break;
                }
            }
            else
                element = GetElement(area, value, seriesValueIndex);

            // The element paints with the badge rectangle as its paint area.
            element.Paint(new PaintArguments(graphicStream, area));
        }

        /// <summary>
        /// Gets the value which specifies how much free space to leave on the sides of the area.
        /// </summary>
        /// <returns>Thickness of the free space.</returns>
        public override double GetSideIndent()
        {
            // Leaves half an argument unit on each side, which equals the largest half-width
            // AreaWidth allows (1 / 2).
            return 0.5;
        }
    }
}
