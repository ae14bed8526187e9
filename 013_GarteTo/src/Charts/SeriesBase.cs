using System;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel;
using System.Runtime.InteropServices;
using GarteTo.Charts.Design;
using GarteTo.Framework;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Localization;
using GarteTo.Framework.Serialization;

namespace GarteTo.Charts {
	/// <summary>
	/// The base class for all series.
	/// </summary>
    [ComVisible(true)]
	public abstract class SeriesBase : ChartComposite {
		/// <summary>
		/// New series start with a qualitative scale.
		/// </summary>
		private ScaleType scaleType = ScaleType.Qualitative;
        DisplayingInLegendType displayingInLegendType = DisplayingInLegendType.Series;
        string legendExpression;
        Axis argumentAxis;
        Axis valueAxis;
        int paletteIndex;
        Palette palette;
        bool isInit;
		/// <summary>
		/// Used for getting series at current series view object.
		/// </summary>
		public abstract Series[] GetSeries();

		/// <summary>
		/// Always returns true; setting the value has no effect.
		/// </summary>
   		[Browsable(false)]
		public bool RecalculateAll{
			get{return true;}
			set{}
		}
		/// <summary>
		/// Determines chart area, in which current series is added.
		/// </summary>
		[Browsable(false)]
		public ChartArea ChartArea {
			// This is null while the parent is not a ChartArea.
			get { return Parent as ChartArea; }
		}

		/// <summary>
		/// Indicates a scale type.
		/// </summary>
        [Category("Behaviour")]
        [LocalizableDescription("Charts.Description", "SeriesBase.ScaleType", "Determines a scale type.")]
        [XSerializable]
        [DefaultValue(ScaleType.Qualitative)]
		public ScaleType ScaleType {
            get {return scaleType;}
            set {
                // Assigning the same scale type again causes no recalculation.
                if(scaleType != value) {
                    scaleType = value;
                    OnDataPropertiesChanged();
                }
            }
        }

		/// <summary>
		/// To display series in a legend.
		/// </summary>
        [XSerializable]
        [DefaultValue(DisplayingInLegendType.Series)]
        [Category("Behaviour")]
        [LocalizableDescription("Charts.Description", "SeriesBase.DisplayingInLegendType", "Determines display mode of series in a legend.")]
        public DisplayingInLegendType DisplayingInLegendType {
            get {return displayingInLegendType;}
            set {
                if(displayingInLegendType != value) {
                    displayingInLegendType = value;
                    OnDataPropertiesChanged();
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// An expression that is used to calculate legend items text.
        /// </summary>
        [XSerializable]
        [DefaultValue(null)]
        [Category("Behaviour")]
        [LocalizableDescription("Charts.Description", "SeriesBase.LegendExpression", "Determines an expression that is used to calculate legend items text.")]
        public string LegendExpression {
            get {return legendExpression;}
            set {
                if(legendExpression != value) {
                    legendExpression = value;
                    OnDataPropertiesChanged();
                }
            }
        }
        
		/// <summary>
		/// Determines getting and setting of the argument axis of current <see cref="T:GarteTo.Charts.SeriesBase" /> object.
		/// If it's null, than the <see cref="P:GarteTo.Charts.SeriesBase.ChartArea" />.<see cref="P:GarteTo.Charts.ChartArea.PrimaryArgumentAxis" /> is used.
		/// </summary>
        [XSerializable(ReferencePersistMode.Reference)]
        [TypeConverter(typeof(GarteTo.Charts.Design.AxisConverter))]
        [Category("Behaviour")]
        [LocalizableDescription("Charts.Description", "SeriesBase.ArgumentAxis", "Determines arguments axis.")]
		public Axis ArgumentAxis {
			// An explicit axis wins. Otherwise the area's primary axis is used, and null is
			// returned when there is no area.
			get{
				if(argumentAxis != null)
					return argumentAxis;
				if(ChartArea != null)
					return ChartArea.PrimaryArgumentAxis;
				else return null;
			}
			set{
				// The check compares the stored field. So explicitly assigning the primary axis
				// while the field is null still counts as a change.
				if(argumentAxis != value){
					// This is read through the getter, so it may be the area's primary axis. That
					// axis is told after the field is replaced.
					Axis oldAxis = ArgumentAxis;
					argumentAxis = value;
					if(oldAxis != null)
						oldAxis.SeriesUpdating();
					// While initializing, the axis swap raises no recalculation.
					if(!IsInit)
						OnDataPropertiesChanged();
				}
			}
		}
        /// <exclude />
		[ExcludeDocumentation]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool ShouldSerializeArgumentAxis() {
			// Only an explicitly set axis is persisted. The fallback primary axis is never written
			// as a reference.
			return (argumentAxis != null);
		}
        /// <exclude />
		[ExcludeDocumentation]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetArgumentAxis() {
			// Reset goes through the setter, so the previous axis is still notified.
			ArgumentAxis = null;
		}
		/// <summary>
		/// Determines getting and setting of the value axis of current <see cref="T:GarteTo.Charts.SeriesBase" /> object.
		/// If it's null, than the ChartArea.<see cref="P:GarteTo.Charts.ChartArea.PrimaryValueAxis" /> is used.
		/// </summary>
        [Category("Behaviour")]
        [LocalizableDescription("Charts.Description", "SeriesBase.ValueAxis", "Determines a value of an axis.")]
        [XSerializable(ReferencePersistMode.Reference)]
        [TypeConverter(typeof(GarteTo.Charts.Design.AxisConverter))]
		public Axis ValueAxis {
			// An explicit value axis wins. Otherwise the area's primary value axis is used, or
			// null when there is no area.
			get{
				if(valueAxis != null)
					return valueAxis;
				if(ChartArea != null)
					return ChartArea.PrimaryValueAxis;
				else return null;
			}
			set{
				if(valueAxis != value){
					Axis oldAxis = ValueAxis;
					valueAxis = value;
					if(oldAxis != null)
						oldAxis.SeriesUpdating();
					if(!IsInit)
						OnDataPropertiesChanged();
				}
			}
		}
        /// <exclude />
		[ExcludeDocumentation]
		public bool ShouldSerializeValueAxis() {
			// Only an explicitly set value axis is persisted.
			return (valueAxis != null);
		}
        /// <exclude />
		[ExcludeDocumentation]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetValueAxis() {
			ValueAxis = null;
		}
        /// <summary>
        /// Determines getting and setting of palette index of current instance of <see cref="T:GarteTo.Charts.SeriesBase" />.
        /// </summary>
        [Browsable(false)]
        public int PaletteIndex {
            get { return paletteIndex; }
            // Every assignment triggers a recalculation, even when the index is unchanged.
            set { paletteIndex = value; OnSeriesBaseChanged();}
        }
        /// <summary>
        /// Determines getting and setting of palette of current instance of <see cref="T:GarteTo.Charts.SeriesBase" />.
        /// </summary>
        [Category("Appearance")] 
        [LocalizableDescription("Charts.Description", "SeriesBase.Palette", "Determines palette for series element coloring.")]
        [XSerializable]
        [DefaultValue(null)]
        public Palette Palette {
            get {
                return palette;
            }
            set {
                if(palette != value) {
                    // The old palette is unhooked first, so that its later changes no longer
                    // recalculate this series.
                    if(palette != null) palette.PaletteChanged -= new EventHandler(PaletteChanged);
                    palette = value;
                    if(palette != null) palette.PaletteChanged += new EventHandler(PaletteChanged);
                    OnDataPropertiesChanged();
                }
            }
        }
        /// <summary>
        /// The fill is chosen in this order: the series' own Fill, then its own Palette at the
        /// given index, then the area palette at this series' PaletteIndex, ignoring the index
        /// argument. The result may be null.
        /// </summary>
        protected internal GarteTo.Framework.Drawing.Fill GetPaletteFill(int index){
            GarteTo.Framework.Drawing.Fill fill = Fill;
            if(fill == null && Palette != null)
                fill = Palette.GetFill(index);
            if(fill == null && ChartArea != null && ChartArea.Palette != null)
                fill = ChartArea.Palette.GetFill(PaletteIndex);
            return fill;
        }
        protected internal GarteTo.Framework.Drawing.Stroke GetPaletteStroke(int index){
            GarteTo.Framework.Drawing.Stroke stroke = Stroke;
            // A stroke taken from a palette is a solid line of width 1 in that palette's color.
            if(stroke == null && Palette != null)
                stroke = new GarteTo.Framework.Drawing.SimpleStroke (LineStyle.Solid, Palette.GetColor(index), 1);
            if(stroke == null && ChartArea != null && ChartArea.Palette != null)
                stroke = new GarteTo.Framework.Drawing.SimpleStroke (LineStyle.Solid, ChartArea.Palette.GetColor(PaletteIndex), 1);
            return stroke;
        }

        protected internal System.Drawing.Color GetPaletteColor(int index) {
            // Transparent is returned when neither the series nor the area has a palette. Fill and
            // Stroke are not consulted here.
            System.Drawing.Color color = System.Drawing.Color.Transparent;
            if(Palette != null) {
                color =Palette.GetColor(index);
            } else if(ChartArea != null && ChartArea.Palette != null){
                color = ChartArea.Palette.GetColor(PaletteIndex);
            }
            return color;
        }
        /// <exclude />
		[ExcludeDocumentation]
		protected virtual void OnSeriesBaseChanged() {
			// Fill, stroke, palette and data changes all arrive here through
			// OnDataPropertiesChanged and OnAxisPropertiesChanged. This step recalculates the
			// area, then invalidates.
			if(ChartArea != null)
				ChartArea.Recalculate();
			Invalidate();
		}
        /// <exclude />
		[ExcludeDocumentation]
		protected virtual void OnAxisPropertiesChanged(){
			OnSeriesBaseChanged();
		}
		/// <exclude />
		protected virtual void OnDataPropertiesChanged() {
			OnAxisPropertiesChanged();
		}
        /// <exclude />
		protected override void OnFillChanged() {
			OnDataPropertiesChanged();
		}
        /// <exclude />
		protected override void OnStrokeChanged() {
			OnDataPropertiesChanged();
		}
        /// <exclude />
		private void PaletteChanged(object sender, EventArgs e) {
			OnDataPropertiesChanged();
		}
		/// <summary>
		/// Converts a value into an offset along the value axis. A Y axis gives (0, value) and an X
		/// axis gives (-value, 0), and both are negated when the axis is reversed. For example, 5
		/// on a reversed Y axis gives (0, -5).
		/// </summary>
		internal GarteTo.Framework.Drawing.Vector GetShiftFromValueAxis(double value) {
            Axis val = ValueAxis;
			GarteTo.Framework.Drawing.Vector vector = GarteTo.Framework.Drawing.Vector.Empty;

			// With no value axis, or another direction, the result stays Vector.Empty.
			if(val != null) {
				switch(val.Direction) {
					case AxisDirection.Y:
						vector = new GarteTo.Framework.Drawing.Vector(0, value);
						break;
					case AxisDirection.X:
						vector = new GarteTo.Framework.Drawing.Vector(-value, 0);
						break;
				}
				if(val.Reverse) {
					vector = -vector;
				}
			}

			return vector;
		}
		/// <summary>
		/// Resets axes
		/// </summary>
        protected void ResetAxes() {
            if(ArgumentAxis != null) {
                ArgumentAxis.ResetAxis();
            }

            if(ValueAxis != null) {
                ValueAxis.ResetAxis();
            }
        }

        /// <summary>
        /// Determines whether series initializing is running.
        /// </summary>
        [ExcludeDocumentation]
        protected bool IsInit {
            get {return isInit;}
        }
        /// <summary>
        /// Begins initialization of a series. While initializing, setting <see cref="P:GarteTo.Charts.SeriesBase.ArgumentAxis" />
        /// and <see cref="P:GarteTo.Charts.SeriesBase.ValueAxis" /> doesn't raise data property changes.
        /// </summary>
        [ExcludeDocumentation]
        protected void BeginInit() {
            // This is a single flag, not a counter. One EndInit ends any number of BeginInit
            // calls, and clearing it raises no change.
            isInit = true;
        }
        /// <summary>
        /// Ends initialization of a series.
        /// </summary>
        [ExcludeDocumentation]
        protected void EndInit() {
            isInit = false;
        }
	}
}
