/*
 * Hosts an instrument model in a Windows Forms control and adapts it for both the designer and
 * runtime use. Widget keeps one license object shared by every widget and checks it on
 * construction. It swaps the manager's view and tool whenever its Instrument changes, and keeps
 * the instrument's size, enabled state and focus state in step with the control. It also
 * implements ICustomTypeDescriptor so each instrument parameter appears as an extra property,
 * caching the merged list until UpdateProperties clears it. IndicatorWidget binds to one named
 * slider inside the instrument, exposes its value and scale bounds, and steps the value with the
 * arrow keys.
 */
using System;
using System.IO;
using System.Drawing;
using Rectangle = System.Drawing.Rectangle;
using System.Drawing.Design;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Reflection;
using System.Runtime.InteropServices;

using GarteTo.Framework;
using GarteTo.Framework.Export;
using GarteTo.Writers.Svg;
using GarteTo.Writers.Flash;
using GarteTo.Instrumentation.Model;
using GarteTo.Framework.Licensing;
using GarteTo.Instrumentation.Windows.Forms;
using GarteTo.Framework.Model;
using GarteTo.Framework.Model.Windows.Forms;
using GarteTo.Framework.Drawing;
using GarteTo.Instrumentation.Windows.Forms.Design;
using GarteTo.Framework.Serialization;
using GarteTo.Framework.Model.Viewing;
using GarteTo.Framework.Model.Runtime;

namespace GarteTo.Instrumentation.Windows.Forms
{
	/// <summary>
	/// Represents an instrument widget.
	/// </summary>
	[LicenseOption("IMK.Win")]
	[Docking(DockingBehavior.Ask)]
	[ToolboxBitmap(typeof(Widget))]
	[ToolboxItem(true)]
	[Designer(typeof(WidgetDesigner), typeof(IDesigner))]
	[LicenseProvider(typeof(InstrumentationLicenseProvider))]
	[ComVisible(true)]
	public class Widget : SimpleViewFrame, ICustomTypeDescriptor, IInstrumentSource
	{
		#region License
		/// <summary>
		/// Shared by all widgets in the process. It stays null until a LicenseManager validation
		/// succeeds, and IsTrialLicence treats null as a trial.
		/// </summary>
		private static GarteTo.Framework.Licensing.GarteToLicense license = null;
		/// <summary>
		/// Lock object for the double-checked initialisation of license in ValidateLicense.
		/// </summary>
		private static object syncLicense = new object();
		/// <summary>
		/// Created only by SetRegKey in design mode, to delay the designer change notification by
		/// one tick.
		/// </summary>
		private Timer timer;
		#endregion // License

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="Widget"/> class.
		/// </summary>
		public Widget() 
		{	
			// For registration SVG and Flash writer classes
			new BmpExport();
			new FlashWriter(null);
			new SVGWriter(null);
			// The control must be selectable to take focus, because focus drives the dotted focus
			// rectangle and IndicatorWidget's arrow-key handling.
			SetStyle(ControlStyles.Selectable, true);
			try 
			{
				// A LicenseException is caught here so construction still finishes; license then
				// stays null and IsTrialLicence reports a trial.
				ValidateLicense(typeof(Widget));
			}
			catch (LicenseException)
			{}
		}

		/// <summary>
		/// Skips both the writer construction and the license check; only UnlicenseWidget calls it.
		/// </summary>
		private Widget(Type type)
		{
			SetStyle(ControlStyles.Selectable, true);
		}

		/// <summary>
		/// Uses double-checked locking, so only the first caller runs LicenseManager.Validate.
		/// Every later call finds license set and runs the provider's check against the cached
		/// license instead. If Validate throws, license stays null and the next construction tries
		/// again.
		/// </summary>
		private void ValidateLicense(Type type)
		{
			bool alreadyValidated = true;
			if (license == null)
			{
				lock (syncLicense)
				{
					if (license == null)
					{
						try
						{
							// Cleared before Validate, so the call that performs the first
							// validation skips the provider check below even when Validate throws.
							alreadyValidated = false;
							license = (GarteTo.Framework.Licensing.GarteToLicense)LicenseManager.Validate(type, this);							
						}
						catch (LicenseException)
						{}
					}
				}
			}
			if (alreadyValidated)
				GarteToLicenseProvider.ValidateLicense(license, typeof(Widget));							 
		}

		/// <exclude/>
		[ExcludeDocumentation]
		[Browsable(false)]
		internal bool IsTrialLicence
		{
			get
			{
				// Reports a trial when there is no license, when the license is a trial, or when
				// it has expired for the Widget type.
				return ((license == null) || license.IsTrial || license.IsExpire(typeof(Widget)));
			}
		}

		/// <exclude/>
		[DefaultValue("")]
		[Browsable(false)]
		[ExcludeDocumentation]
		public string StringRegKey
		{
			// Always reads as an empty string and discards writes; timer_Tick still reports it to
			// the designer as changed.
			get { return string.Empty; }
			set {}
		}

		/// <summary>
		/// Acts only in design mode, and only when the key is not already valid for the current
		/// license. It then replaces the license with the checked result and starts a one-second
		/// timer.
		/// </summary>
		private void SetRegKey(string newRegKey)
		{
			if (DesignMode)
			{
				if (!LicensingUtilities.ValidRegKey(license, newRegKey))
				{
					license = LicensingUtilities.CheckRegKey(license, newRegKey);
					timer = new Timer();
					timer.Interval = 1000;
					timer.Tick += new EventHandler (timer_Tick);
					timer.Enabled = true;
				}
			}
		}

		private void timer_Tick(object sender, System.EventArgs e)
		{
			// Disabled first so the notification is sent once per SetRegKey call.
			timer.Enabled=false;
			if ((Site != null) && Site.DesignMode)
			{
				// Raises a component-changed notification for StringRegKey, passing the same value
				// as both old and new.
				IComponentChangeService cs = (IComponentChangeService)Site.GetService(typeof(IComponentChangeService));
				if (cs != null)
					cs.OnComponentChanged(this, TypeDescriptor.GetProperties(this)["StringRegKey"], StringRegKey, StringRegKey);
			}
		}

		/// <exclude/>
		[Category("Design")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Editor(typeof(AboutEditor), typeof(UITypeEditor))]
		[ExcludeDocumentation]
		public string About { get { return AboutForm.Copyright; } }
		#endregion // Constructors
		#region Properties
#pragma warning disable 0067
		/// <summary>
		/// Gets/sets zoom scale for viewed instrument.
		/// </summary>
		[Category("Appearance")]
		[DefaultValue(1.0)]
		public double ZoomScale
		{
			// Reads and writes the current view's zoom, so replacing the view would lose the scale
			// unless it is carried over, as the Instrument setter does.
			get { return Manager.View.Zoom.Scale; }
			set { Manager.View.Zoom = new Zoom(value); }
		}

		private Instrument instrument = null;
		/// <summary>
		/// Gets/sets instrument viewed by widget.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public Instrument Instrument
		{
			get { return instrument;  }
			set
			{
				if (instrument != value)
				{
					// ZoomScale reads through Manager.View, so the zoom is captured before the
					// view is replaced, put on the empty view, and put back on the final view
					// once ShowInstrument has created it.
					Zoom curZoom = new Zoom(ZoomScale);
					Manager.View = new EmptyView(Manager);
					Manager.View.Zoom = curZoom;
					// Input stays disabled while the new instrument is prepared; ShowInstrument
					// installs the final tool.
					Manager.Tool = new DisabledTool();
					// The field is assigned before UpdateProperties and the load event run, so
					// both see the new instrument.
					instrument = value;
					if (instrument != null)
						instrument.Recalculate();
					UpdateProperties();
					RaiseInstrumentLoad();
					ShowInstrument();
					Manager.View.Zoom = curZoom;
				}
			}
		}

		/// <summary>
		/// Gets/sets instrument stream.
		/// </summary>
		[Browsable(false)]
		public string InstrumentationStream
		{
			// Serialises the current instrument to text with XSerializationManager, or returns an
			// empty string when none is loaded.
			get 
			{ 
				if (Instrument != null)
				{
					using( StringWriter writer = new StringWriter() )
					{
						XSerializationManager.Write( Instrument, writer );
						return writer.GetStringBuilder().ToString();
					}
				}
				return string.Empty;
			}
			set
			{
				// A null or empty string unloads the instrument. Any other text is parsed and
				// cast, so a document whose root is not an Instrument throws.
				if ((value == null ) || (value.Length == 0))
				{
					Instrument = null;
					return;
				}
				Instrument = (Instrument)XSerializationManager.Read(new StringReader(value));
			}
		}

		/// <summary>
		/// Gets/sets default invalidate cycle interval in milliseconds.
		/// </summary>
		[DefaultValue(0)]
		[Category("Behavior")]
		public int InvalidateInterval
		{
			// Passed straight through to the manager, with 0 as the default.
			get { return Manager.InvalidateInterval; }
			set { Manager.InvalidateInterval = value; }
		}

		private bool hideFocusRectangle = false;
		/// <summary>
		/// Enable to hide the focus rectangle.
		/// </summary>
		[DefaultValue(false)]
		[Category("Behaviour")]
		public bool HideFocusRectangle
		{
			get { return hideFocusRectangle; }
			set
			{
				// Repaints only on a real change, because the focus rectangle depends on this
				// flag.
				if (hideFocusRectangle != value)
				{
					hideFocusRectangle = value;
					Invalidate();
				}
			}
		}		
#pragma warning restore 0067
		#endregion // Properties
		#region Event
		/// <summary>
		/// Gets the element at the specified position.
		/// </summary>
		/// <param name="point">Position of the element.</param>
		/// <returns>The element.</returns>
		public Element GetElementAt(System.Drawing.Point point)
		{
			return GetElementAt(point.X, point.Y);
		}
		
		/// <summary>
		/// Gets the element at the specified position.
		/// </summary>
		/// <param name="x">x coordinate of the element.</param>
		/// <param name="y">y coordinate of the element.</param>
		/// <returns>The element.</returns>
		public Element GetElementAt(int x, int y)
		{
			// Converts the control-pixel point to be relative to the view rectangle's top-left,
			// then to internal units. For example, x=110 with the view's left edge at 10 gives 100
			// pixels, which are then converted. Returns null when no instrument is loaded or when
			// the hit object is not an Element.
			Element element = null;
			Rectangle viewRect = ViewRectangle;
			double xView = viewRect.Left;
			double yView = viewRect.Top;
			if (Instrument != null)
			{
				Vector point = new Vector(
					Unit.Convert(x - xView, Unit.Pixel, Unit.InternalUnit), 
					Unit.Convert(y - yView, Unit.Pixel, Unit.InternalUnit)  
					);
				element = View.GetElementAt(point) as Element;
			}
			return element;
		}

		private EventHandler instrumentLoadHandler = null;
		/// <summary>
		/// Raises after instrument changed.
		/// </summary>
		[Category("Behavior")]
		public event System.EventHandler InstrumentLoad
		{
			// Backed by a private delegate, so subscribers are combined and removed explicitly,
			// and OnInstrumentLoad invokes them.
			add { instrumentLoadHandler = (EventHandler)System.Delegate.Combine(instrumentLoadHandler, value); }
			remove { instrumentLoadHandler = (EventHandler)System.Delegate.Remove(instrumentLoadHandler, value); }
		}

		private void RaiseInstrumentLoad()
		{
			OnInstrumentLoad(EventArgs.Empty);
		}

		/// <summary>
		/// Provides client side handling of the InstrumentLoad event of the Widget.
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnInstrumentLoad(EventArgs e)
		{
			if (instrumentLoadHandler != null)
				instrumentLoadHandler(this, e);
		}

		/// <summary>
		/// A null instrument gets an empty view and a disabled tool. Otherwise an element view over
		/// the instrument and a pick tool are installed.
		/// </summary>
		private void ShowInstrument()
		{
			if (Instrument == null)
			{
				Manager.View = new EmptyView(Manager);
				Manager.Tool = new DisabledTool();
				return;
			}
			Manager.View = new ElementView(Instrument, Manager);
			Manager.Tool = new PickTool(Manager);
		}
		#endregion // Event handlers
		#region Overrides

		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus (e);
			// Focus, enabled-state and size changes all push the control's state into the
			// instrument.
			UpdateProperties();
		}

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus (e);
			UpdateProperties();
		}

		protected override void OnEnabledChanged(EventArgs e)
		{
			base.OnEnabledChanged (e);
			UpdateProperties();
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave (e);
			// Leaving the control recalculates the instrument.
			if (Instrument != null)
				Instrument.Recalculate();
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			UpdateProperties();
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);
			UpdateProperties();
		}

		/// <summary>
		/// Copies Enabled and Focused to the instrument and clears both descriptor caches, so the
		/// next query rebuilds the parameter properties. It then sizes the instrument to the
		/// control divided by the zoom, in truncated integer pixels converted to internal units.
		/// For example, 201x100 at zoom 2 gives 100x50 pixels.
		/// </summary>
		private void UpdateProperties()
		{
			if (Instrument != null)
			{
				Instrument.Enabled = this.Enabled;
				Instrument.Focused = this.Focused;
				props = null;
				attrs = null;
				Instrument.Size = (new Vector(new Size((int)(Size.Width / ZoomScale), (int)(Size.Height / ZoomScale)))).ConvertUnits(Unit.Pixel, Unit.InternalUnit);
			}
		}

		/// <summary>
		/// Built through the private constructor, so it does no license check, and it paints
		/// without the trial text.
		/// </summary>
		internal class UnlicenseWidget : Widget
		{
			public UnlicenseWidget() : base(typeof(UnlicenseWidget))
			{
			}

			protected override void OnPaint(PaintEventArgs e)
			{
				PaintWidget(e, false);
			}
		}

		/// <summary>
		/// Paints the base view first, then a dotted focus rectangle when focused and the rectangle
		/// is not hidden, then the trial text when requested.
		/// </summary>
		private void PaintWidget(PaintEventArgs e,bool showTrial)
		{
			base.OnPaint (e);
			if (!HideFocusRectangle && this.Focused)
			{
				using(Pen pen = new Pen(Color.Black, 1.0f))
				{
					pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
					Rectangle dispRect = DisplayRectangle;
					// Width and height are reduced by one so the right and bottom edges of the pen
					// stay inside DisplayRectangle.
					e.Graphics.DrawRectangle(pen, dispRect.X, dispRect.Y, dispRect.Width -1, dispRect.Height - 1);
				}
			}
			if (showTrial && IsTrialLicence)
			{
				using(StringFormat sf = new StringFormat())
				{
					sf.Alignment = StringAlignment.Center;
					sf.LineAlignment = StringAlignment.Center;
					// Uses half-transparent magenta (alpha 128), so the instrument stays visible
					// under the centred text.
					SolidBrush brush = new SolidBrush(Color.FromArgb(128, Color.Magenta));
					string message = "Trial";
					e.Graphics.DrawString(message, new Font("Arial", 25), brush, DisplayRectangle, sf);
				}			
			}
		}

		/// <summary>
		/// Overrides Paint event.
		/// </summary>
		/// <param name="e">Contains information about paint operation.</param>
		protected override void OnPaint(PaintEventArgs e)
		{
			PaintWidget(e, true);
		}
		#endregion

		#region ICustomTypeDescriptor Members

		/// <exclude/>
		[ExcludeDocumentation]
		public TypeConverter GetConverter()
		{			
			// Supplies no converter, and GetComponentName and GetClassName likewise return null.
			return null;
		}

		/// <exclude/>
		[ExcludeDocumentation]
		public EventDescriptorCollection GetEvents(Attribute[] attributes)
		{
			// Passing true makes TypeDescriptor skip this custom descriptor, so these lookups do
			// not call back into this class.
			return TypeDescriptor.GetEvents(this, attributes, true);
		}

		EventDescriptorCollection System.ComponentModel.ICustomTypeDescriptor.GetEvents()
		{
			return TypeDescriptor.GetEvents(this, true);
		}

		/// <exclude/>
		[ExcludeDocumentation]
		public string GetComponentName()
		{			
			return null;
		}

		/// <exclude/>
		[ExcludeDocumentation]
		public object GetPropertyOwner(PropertyDescriptor pd)
		{			
			return this;
		}

		/// <summary>
		/// Cached attributes, which UpdateProperties clears.
		/// </summary>
		AttributeCollection attrs = null;
		/// <exclude/>
		[ExcludeDocumentation]
		public AttributeCollection GetAttributes()
		{			
			if ( attrs == null )
			{
				AttributeCollection tmp = TypeDescriptor.GetAttributes(this, true);
				attrs = tmp;
			}
			return attrs;
		}

		/// <summary>
		/// Cached merged property list, rebuilt on the next GetProperties call after
		/// UpdateProperties clears it.
		/// </summary>
		PropertyDescriptorCollection props = null;

		/// <summary>
		/// Appends one ParameterPropertyDescriptor per instrument parameter after the standard
		/// properties. For example, 40 standard properties and 3 parameters give an array of 43,
		/// with the parameters at indexes 40 to 42. Each descriptor reports value changes to
		/// InstrumentChanged. With no instrument, the input collection is returned unchanged.
		/// </summary>
		private PropertyDescriptorCollection PreProcessProperties(PropertyDescriptorCollection props)
		{
			if (instrument != null)
			{
				PropertyDescriptor[] genProps = new PropertyDescriptor[props.Count + instrument.Parameters.Count];
				for (int i = 0 ; i < props.Count; ++i)
					genProps[i] = props[i];
				for (int i = 0; i < instrument.Parameters.Count; ++i)
				{
					ParameterPropertyDescriptor pd = new ParameterPropertyDescriptor(instrument.Parameters[i], instrument);
					pd.AddValueChanged(this, new EventHandler(InstrumentChanged));
					genProps[props.Count + i] = pd;
				}
				props = new PropertyDescriptorCollection(genProps);
			}
			return props;
		}

		/// <summary>
		/// Reports a change to the Instrument property, passing the same object as old and new, so
		/// the designer learns of a parameter edit.
		/// </summary>
		private void InstrumentChanged(Object sender, EventArgs args)
		{
			if (Site != null)
			{
				IComponentChangeService cs = Site.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
				if (cs != null)
				{
					PropertyDescriptorCollection Properties = TypeDescriptor.GetProperties(this);
					PropertyDescriptor prop = Properties.Find("Instrument", false);
					cs.OnComponentChanged(this, prop, Instrument, Instrument);
				}
			}
		}
		
		/// <exclude/>
		[ExcludeDocumentation]
		public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
		{
			// The first call builds and caches the list; later calls return the cache until
			// UpdateProperties clears it.
			return (props==null) ? props = PreProcessProperties(TypeDescriptor.GetProperties(this, attributes, true)) : props;
		}

		PropertyDescriptorCollection System.ComponentModel.ICustomTypeDescriptor.GetProperties()
		{
			return (props==null) ? props = PreProcessProperties(TypeDescriptor.GetProperties(this, true)) : props;
		}

		/// <exclude/>
		[ExcludeDocumentation]
		public object GetEditor(Type editorBaseType)
		{			
			return TypeDescriptor.GetEditor(this, editorBaseType, true);
		}

		/// <exclude/>
		[ExcludeDocumentation]
		public PropertyDescriptor GetDefaultProperty()
		{			
			return TypeDescriptor.GetDefaultProperty(this, true);
		}

		/// <exclude/>
		[ExcludeDocumentation]
		public EventDescriptor GetDefaultEvent()
		{			
			return TypeDescriptor.GetDefaultEvent(this, true);
		}

		/// <exclude/>
		[ExcludeDocumentation]
		public string GetClassName()
		{			
			return null;
		}

		#endregion // ICustomTypeDescriptor
		#region Designer
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// Widget
			this.Cursor = System.Windows.Forms.Cursors.Default;
			this.Name = "Widget";
			this.Size = new System.Drawing.Size(137,149);
			this.ResumeLayout(false);
		}
		#endregion
	}

	/// <summary>
	/// Represents indicator widget.
	/// </summary>
	[Designer(typeof(IndicatorWidgetDesigner), typeof(IDesigner))]
	[ToolboxBitmap(typeof(IndicatorWidget))]
	[LicenseProvider(typeof(InstrumentationLicenseProvider))]
	[ComVisible(true)]
	public class IndicatorWidget: Widget
	{
		/// <summary>
		/// Name of the element looked up in the instrument to find the main slider.
		/// </summary>
		private string sliderName = string.Empty;

		/// <summary>
		/// Gets or sets slider name.
		/// </summary>
		[RefreshProperties(RefreshProperties.All)]		
		[Category("Behavior")]
		[Editor(typeof(SliderNameEditor), typeof(UITypeEditor))]
		[DefaultValue("")]
		public string SliderName
		{
			get { return sliderName; }
			set
			{
				// A new name is stored only while an instrument is loaded; with no instrument the
				// assignment is dropped.
				if ((sliderName != value) && (Instrument != null))
				{
					sliderName = value;
					UpdateMainSlider();
				}
			}
		}

		/// <summary>
		/// Unsubscribes from the previous slider first, so it stops raising ValueChanged.
		/// mainSlider becomes null when the name is not found or the element is not a SliderBase.
		/// </summary>
		private void UpdateMainSlider()
		{
			if (mainSlider != null)
				mainSlider.ValueChanged -= new PropertyEventHandler(MainSliderValueChanged);
			if (Instrument != null)
			{
				mainSlider = Instrument.GetByName(sliderName) as SliderBase;
				if (mainSlider != null)
					mainSlider.ValueChanged += new PropertyEventHandler(MainSliderValueChanged);
			}
			else
				mainSlider = null;
		}

		/// <exclude/>
		protected override void OnInstrumentLoad(EventArgs e)
		{
			// Rebinds before the base raises InstrumentLoad, so handlers already see the new
			// MainSlider.
			UpdateMainSlider();
			base.OnInstrumentLoad (e);
		}

		private SliderBase mainSlider = null;
		/// <summary>
		/// Gets slider object associated with indicator widget.
		/// </summary>
		[Browsable(false)]
		public SliderBase MainSlider { get { return mainSlider; } }
		/// <summary>
		/// Gets or sets current slider value.
		/// </summary>
		[Category("Behavior")]
		[DefaultValue(0.0)]
		public double Value
		{
			get
			{
				// Reads 0 without a slider, and writes are ignored in that case.
				SliderBase slider= MainSlider;
				if (slider != null)
					return slider.Value;
				else
					return 0;
			}
			set
			{
				SliderBase slider= MainSlider;
				if (slider != null)
					slider.Value = value;
			}
		}
		/// <summary>
		/// Gets or sets maximum slider value.
		/// </summary>
		[Category("Behavior")]
		public double Maximum
		{
			get
			{
				// Maximum and Minimum read and write the main slider's scale, and read 0 when
				// there is no slider.
				IScale scale = GetMainScale();
				if (scale != null)
					return scale.Maximum;
				else
					return 0;
			}
			set
			{
				IScale scale = GetMainScale();
				if (scale != null)
					scale.Maximum = value;
			}
		}

		private IScale GetMainScale()
		{
			SliderBase slider = MainSlider;
			return (slider != null) ? slider.Scale : null;
		}

		/// <summary>
		/// Gets or sets minimum slider value.
		/// </summary>
		[Category("Behavior")]
		public double Minimum
		{
			get
			{
				IScale scale = GetMainScale();
				if (scale != null)
					return scale.Minimum;
				else 
					return 0;
			}
			set
			{
				IScale scale = GetMainScale();
				if (scale != null)
					scale.Minimum = value;
			}
		}

		/// <summary>
		/// Step size for the arrow keys; at the default of 0, the keys leave Value unchanged.
		/// </summary>
		double increment = 0;
		/// <summary>
		/// Gets or sets increment.
		/// </summary>
		[Category("Behavior")]
		[DefaultValue(0.0)]
		public double Increment
		{
			get { return increment; }
			set { increment = value; }
		}

		private EventHandler valueChangedHandler = null;
		/// <summary>
		/// Raises after value changed.
		/// </summary>
		[Category("Property Changed")]
		public event EventHandler ValueChanged	
		{
			add { valueChangedHandler = (EventHandler)System.Delegate.Combine(valueChangedHandler, value); }
			remove { valueChangedHandler = (EventHandler)System.Delegate.Remove(valueChangedHandler, value); }
		}
		/// <summary>
		/// Provides handling ValueChanged.
		/// </summary>
		/// <param name="args">A <see cref="EventArgs">EventArgs</see> containing event data.</param>
		protected virtual void OnValueChanged(System.EventArgs args)
		{
			if(valueChangedHandler != null)
				valueChangedHandler(this, args);
		}

		/// <summary>
		/// Forwards every change of the bound slider as ValueChanged with empty arguments.
		/// </summary>
		void MainSliderValueChanged(object sender, PropertyEventArgs args)
		{
			OnValueChanged(EventArgs.Empty);
		}
		/// <exclude/>
		[ExcludeDocumentation]
		protected override bool IsInputKey(Keys keyData)
		{
			// While enabled, the arrow keys count as input keys, so they reach OnKeyDown instead
			// of moving focus to another control.
			if (Enabled)
			{
				switch (keyData)
				{
					case Keys.Up: 
					case Keys.Down: 
					case Keys.Left: 
					case Keys.Right:
						return true;
					default:
						break;
				}
			}
			return false;			
		}

		/// <exclude/>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			if (Enabled)
			{
				// Up and Right add Increment, while Down and Left subtract it. For example, Value
				// 5 with Increment 0.5 becomes 5.5 on Up. All other keys go to the base handler.
				switch (e.KeyCode)
				{
					case Keys.Up: 
						IncrementValue();
						e.Handled = true;
						break;
					case Keys.Down: 
						DecrementValue();
						e.Handled = true;
						break;
					case Keys.Right:
						IncrementValue();
						e.Handled = true;
						break;
					case Keys.Left:
						DecrementValue();
						e.Handled = true;
						break;
					default:
						base.OnKeyDown(e);
						break;
				}
			}
			else
			{
				base.OnKeyDown (e);
			}
		}

		private void IncrementValue()
		{
			// Does nothing when no slider is bound.
			if (MainSlider != null)
				Value += Increment;
		}

		private void DecrementValue()
		{
			if (MainSlider != null)
				Value -= Increment;
		}
	}
}
