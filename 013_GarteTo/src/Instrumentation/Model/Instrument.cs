/*
 * Acts as the root drawable element of an instrument: it holds the styles, parameters, custom
 * functions, data context, size, bevel and design-grid settings that its child elements rely on.
 * Invalidation passes through a nesting counter, so any number of changes between BeginUpdate and
 * EndUpdate produce one repaint and one Invalidated event at the end. Expression name lookups try
 * this instrument's elements first and then the data context. Painting draws the fill, then the
 * bevel, then the children, and the same Paint path feeds every image and vector export. Whole
 * instruments are written and read through XSerializationManager, and a preconfigured designer
 * form can be built from here.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Threading;
using GarteTo.Framework;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Model;
using GarteTo.Framework.Model.Design;
using GarteTo.Framework.Serialization;
using GarteTo.Framework.Utilities;
using GarteTo.Framework.Expressions;
using GarteTo.Framework.Drawing.Design;
using GarteTo.Instrumentation.Styles;
using GarteTo.Instrumentation.Model.Design;
using GarteTo.Instrumentation.Windows.Forms.Design;
using GarteTo.Framework.Localization;
using GarteTo.Framework.Export;

namespace GarteTo.Instrumentation.Model
{
	/// <summary>
	/// Root composite element that also implements ISupportInitialize; EndInit is the only place
	/// where initialization triggers a Recalculate.
	/// </summary>
	[ToolboxImage(typeof(Instrument))]	
	[ComVisible(true)]
	[Designer(typeof(InstrumentDesigner), typeof(ElementDesigner))]
	public class Instrument : Composite, IRootElement, ISupportInitialize
	{
		#region Private Fields
		/// <summary>
		/// Starts true to match the DefaultValue on Enabled.
		/// </summary>
		private bool enabled = true;
		/// <summary>
		/// Replacing this through DataContext always notifies every data receiver in the tree, even
		/// when the same object is assigned again.
		/// </summary>
		private IDataContext dataContext;
		private StyleCollection styles = new StyleCollection();
		/// <summary>
		/// Default 1000 x 1000; Bounds, GetBoundedBox and the export content size are all derived
		/// from this value.
		/// </summary>
		private Vector size = new Vector( 1000, 1000 );
		private ParameterCollection parameters = new ParameterCollection();
		/// <summary>
		/// Looked up by exact key in GetFunction; an absent name yields null, not an exception.
		/// </summary>
		private Dictionary<string, IFunction> customFunctions = new Dictionary<string, IFunction>();
		private IStyleService styleProvider;
		private bool focused;
		/// <summary>
		/// Holds whatever Atom.GetImmutableOrNull returned for the assigned value cast to Bevel, so
		/// it is null when that result is not a Bevel.
		/// </summary>
		private Bevel bevel;
		/// <summary>
		/// When true, the Size setter ignores new values.
		/// </summary>
		private bool isFixed;

		/// <summary>
		/// Starts at 50 to match the DefaultValue attribute; the setter keeps it strictly positive.
		/// </summary>
		private double gridStep = 50;
		private bool snapToGrid = true;
		private bool showGrid = true;
		private Unit measureUnit = Unit.Pixel;
		#endregion

		#region Private Methods

		/// <summary>
		/// Handler for StyleAdded: gives an unnamed style the name "Style" followed by the
		/// collection count at the time the event fires, then recalculates so elements pick up the
		/// change. The generated name is not compared with existing names, and GetStyle returns the
		/// first style whose name matches.
		/// </summary>
		private void StyleCollectionAdded( Style style )
		{
			if ( style.Name.Length == 0 )
				style.Name = "Style" + Styles.Count.ToString();

			Recalculate();
		}

		#endregion

		#region Constructor
		/// <summary>
		/// Subscribing here is what makes every style added through Styles receive automatic naming
		/// and a recalculation.
		/// </summary>
		public Instrument()
		{
			styles.StyleAdded += new StyleCollection.CollectionChanged( StyleCollectionAdded );
		}
		#endregion

		#region public bool BreakEventsBubbling { get; set; }
		/// <summary>
		/// Fixed at false; assignments are accepted and discarded, and Browsable(false) hides it
		/// from the property grid.
		/// </summary>
		[Browsable( false )]        
		public bool BreakEventsBubbling                
		{
			get     {       return false;   }
			set     {                       }
		}
		#endregion

		#region public bool Smooth { get; set; }
		/// <summary>
		/// Fixed at false; the setter discards the value.
		/// </summary>
		[Browsable( false )]        
		public bool Smooth                
		{
			get     {       return false;   }
			set     {                       }
		}
		#endregion

		#region public Stroke Stroke { get; set; }
		/// <summary>
		/// The instrument never has a stroke: the getter returns null and the setter discards the
		/// value.
		/// </summary>
		[Browsable( false )]        
		public Stroke Stroke                
		{
			get     {       return null;    }
			set     {                       }
		}
		#endregion

		#region public static Instrument CreateEmptyInstrument() 
		/// <summary>
		/// Returns an instrument with no child elements, the default 1000 x 1000 size and the name
		/// "Instrument".
		/// </summary>
		public static Instrument CreateEmptyInstrument()
		{
			Instrument instrument = new Instrument();
			instrument.Name = "Instrument";
			return instrument;
		}
		#endregion

		#region public IDataContext DataContext { get; set; }
		/// <summary>
		/// Not shown in the property grid; the setter is the only place that triggers
		/// ResetDataSources automatically.
		/// </summary>
		[Browsable( false )]
		[LocalizableDescription( "Instrumentation.Model.Description", "Instrument.DataContext", "Determined object that provides data." )]
		public IDataContext DataContext
		{
			get
			{ return dataContext; }
			set
			{
				dataContext = value;
				ResetDataSources();
			}
		}
		#endregion

		#region public IStyleService StyleProvider{ get; set; }
		/// <summary>
		/// Secondary style source, consulted by GetStyle only when no local style has the requested
		/// name.
		/// </summary>
		[Browsable(false)]
		public IStyleService StyleProvider
		{
			get { return styleProvider; }
			set { styleProvider = value; }
		}
		#endregion

		#region public bool Enabled { get; set; }
		/// <summary>
		/// A real change recalculates before invalidating, so the repaint sees updated state;
		/// assigning the current value does nothing.
		/// </summary>
		[ Category( "Behaviour" )]
		[LocalizableDescription( "Instrumentation.Model.Description", "Instrument.Enabled", "Determines whether the instrument handles the mouse events." )]
		[XSerializable]		
		[DefaultValue( true )]
		public bool Enabled 
		{
			get
			{ return enabled; }
			set
			{
				if (enabled != value)
				{
					enabled = value;
					Recalculate();
					Invalidate();
				}
			}
		}
		#endregion

		#region public bool Focused { get; set; }
		/// <summary>
		/// Same change-only pattern as Enabled: recalculate, then invalidate.
		/// </summary>
		[ Category( "Behaviour" )]
		[LocalizableDescription( "Instrumentation.Model.Description", "Instrument.Focused", "Determines whether the instrument is in the focus." )]
		[DefaultValue( false )]
		[XSerializable]
		public bool Focused
		{
			get { return focused; }
			set
			{
				if (focused != value)
				{
					focused = value;
					Recalculate();
					Invalidate();
				}
			}
		}
		#endregion

		#region public StyleCollection Styles { get; }
		/// <summary>
		/// Get-only, so the collection and the StyleAdded subscription made in the constructor stay
		/// in place for the lifetime of the instrument.
		/// </summary>
		[ Category( "Appearance" )]		
		[LocalizableDescription( "Instrumentation.Model.Description", "Instrument.Styles", "The collection of styles used by the instument elements." )]
		[XSerializable]
		public StyleCollection Styles
		{ get { return styles; } }
		#endregion

		#region public Vector Size { get; set; }

		/// <summary>
		/// A new value is ignored when it equals the current one or when IsFixed is true; for
		/// example, with IsFixed set, assigning 500 x 500 silently leaves 1000 x 1000 in place.
		/// </summary>
		[ Category( "Geometry" )]
		[LocalizableDescription( "Instrumentation.Model.Description", "Instrument.Size", "Instrument size." )]
		[XSerializable]
		public Vector Size
		{
			get { return size; }
			set
			{
				if (size != value && !isFixed)
				{
					size = value;
					Recalculate();
					Invalidate();
				}
			}
		}

		#endregion

		#region public VectorRectangle Bounds { get; }
		/// <summary>
		/// Built anew on each call with its origin at Vector.Empty and the current Size as its
		/// extent.
		/// </summary>
		[Browsable(false)]
		public VectorRectangle Bounds
		{ get { return new VectorRectangle( Vector.Empty, Size ); } }
		#endregion

		#region public ParameterCollection Parameters { get; }
		/// <summary>
		/// Maps parameter names to an element name and property name; GetParameterValue and
		/// SetParameterValue resolve them.
		/// </summary>
		[Browsable(true)]
		[XSerializable]
		[ExcludeDocumentation]
		public ParameterCollection Parameters
		{ get { return parameters; } }
		#endregion

		#region public Dictionary<string, IFunction> CustomFunctions { get; }
		[Browsable(false)]
		public Dictionary<string, IFunction> CustomFunctions
		{ get { return customFunctions; } }
		#endregion

		#region public Bevel Bevel
		/// <summary>
		/// Changing the bevel only invalidates, with no Recalculate, unlike Size; the comparison is
		/// by reference, not by value.
		/// </summary>
		[Category( "Appearance" )]
		[LocalizableDescription( "Instrumentation.Model.Description", "Instrument.Bevel", "Instrument bevel." )]
		[Calculable]
		[XSerializable]
		public Bevel Bevel 
		{
			get	{ return bevel;	}
			set
			{
				if (!object.ReferenceEquals(bevel, value))
				{
					bevel = Atom.GetImmutableOrNull(value) as Bevel;
					Invalidate();
				}
			}
		}
		#endregion

		#region public bool IsFixed
		/// <summary>
		/// Only a flag: it blocks the Size setter, and changing it does not invalidate or
		/// recalculate.
		/// </summary>
		[Category( "Behaviour" )]
		[LocalizableDescription( "Instrumentation.Model.Description", "Instrument.IsFixed", "Is fixed." )]
		[XSerializable]
		[DefaultValue( false )]
		public bool IsFixed
		{
			get	{ return isFixed; }
			set
			{
				if (isFixed != value)
					isFixed = value;
			}
		}
		#endregion

		#region public static string DefaultStyleName { get; }
		/// <summary>
		/// Name returned for the default style; it is a constant and not stored in Styles.
		/// </summary>
		public static string DefaultStyleName
		{
			get { return "Default"; }
		}
		#endregion

        #region public double GridStep { get; set; }
        /// <summary>
        /// Values of zero or below are ignored without error, so assigning 0 or -10 keeps the
        /// previous step.
        /// </summary>
        [Category("Design")]
		[LocalizableDescription( "Instrumentation.Model.Description", "Instrument.GridStep", "Determines step of the grid in the design mode." )]
        [DefaultValue(50)]
        [XSerializable]
        [TypeConverter(typeof(MeasuredDoubleConverter))]
        public double GridStep
        {
            get
            { return gridStep; }
            set
            {
                if (value > 0)
                    gridStep = value;
            }
        }
        #endregion

        #region public bool SnapToGrid { get; set; }
        /// <summary>
        /// Stored only; changing it does not trigger an invalidation here.
        /// </summary>
        [Category("Design")]
		[LocalizableDescription( "Instrumentation.Model.Description", "Instrument.SnapToGrid", "Determines whether elements should be snapped to grid in the design mode." )]
        [DefaultValue(true)]
        [XSerializable]
        public bool SnapToGrid
        {
            get
            { return snapToGrid; }
            set
            { snapToGrid = value; }
        }
        #endregion

        #region public bool ShowGrid { get; set; }
        /// <summary>
        /// Stored only; toggling it does not repaint the instrument from here.
        /// </summary>
        [Category("Design")]
		[LocalizableDescription( "Instrumentation.Model.Description", "Instrument.ShowGrid", "Determines whether the grid should be displayed in the design mode." )]
        [DefaultValue(true)]
        [XSerializable]
        public bool ShowGrid
        {
            get
            { return showGrid; }
            set
            { showGrid = value; }
        }
        #endregion

        #region public Unit MeasureUnit { get; set; }
		/// <summary>
		/// Defaults to Unit.Pixel; stored without validation or invalidation.
		/// </summary>
		[Category( "Design" )]
		[LocalizableDescription( "Instrumentation.Model.Description", "Instrument.MeasureUnit", "The measure unit for the instrument." )]
        [XSerializable]
		public Unit MeasureUnit
        {
			get { return measureUnit; }
			set { measureUnit = value; }
        }
		#endregion

		#region Calculation

		#region public override void Invalidate()
		/// <summary>
		/// Invalidates the whole instrument area as returned by GetBoundedBox.
		/// </summary>
		public override void Invalidate()
		{
			Invalidate( GetBoundedBox() );
		}
		#endregion

		#region public override void Invalidate( VectorRectangle rectangle )
		/// <summary>
		/// While any BeginUpdate is outstanding, the rectangle is dropped and only needUpdate is
		/// recorded; EndUpdate later repaints the full bounding box rather than the accumulated
		/// areas.
		/// </summary>
		public override void Invalidate( GarteTo.Framework.Drawing.VectorRectangle rectangle )
		{
			if (updateCount == 0)
				InvalidateCore( rectangle );
			else
				needUpdate = true;
		}
		#endregion

		#region private void InvalidateCore( GarteTo.Framework.Drawing.VectorRectangle rectangle )
		/// <summary>
		/// Runs the base invalidation and then raises Invalidated with the full bounding box, not
		/// the rectangle passed in, and clears the pending flag.
		/// </summary>
		private void InvalidateCore( GarteTo.Framework.Drawing.VectorRectangle rectangle )
		{
			base.Invalidate( rectangle );
			// The event is raised only when at least one handler is attached.
			if (dch != null)
				dch( this, new InvalidateEventArgs( GetBoundedBox() ) );

			needUpdate = false;
		}
		#endregion

		/// <summary>
		/// Depth of nested BeginUpdate calls; invalidation is deferred while it is above zero.
		/// </summary>
		private int updateCount;
		/// <summary>
		/// Set when an invalidation arrives during an update, and cleared by InvalidateCore.
		/// </summary>
		private bool needUpdate;
		/// <summary>
		/// Backing delegate for the Invalidated event, maintained by the custom add and remove
		/// accessors.
		/// </summary>
		private InvalidateEventHandler dch;

		#region BeginUpdate, EndUpdate
		/// <summary>
		/// Приостанавливает перерисовку этого и всех дочерних элементов. 
		/// Для возобновления перересовки необходимо вызывать <see cref="EndUpdate()"/>.
		/// Многократный вызов <see cref="BeginUpdate()"/> требует такого же количестка вызовов <see cref="EndUpdate()"/>.
		/// </summary>
		public void BeginUpdate()
		{
			// No upper bound is applied; each call must be paired with an EndUpdate before
			// repainting resumes.
			updateCount++;
		}

		/// <summary>
		/// Начинает перерисовывать этот и все дочерние элементы.
		/// Отменяет эффект вызова метода <see cref="BeginUpdate()"/>.
		/// <seealso cref="BeginUpdate()"/>.
		/// </summary>
		public void EndUpdate()
		{
			// An unmatched EndUpdate throws, so the counter never goes negative.
			if (updateCount <= 0)
				throw ExceptionBuilder.OperationShouldCorrespondOperation( "BeginUpdate" );

			updateCount--;

			// Repaints only at the outermost EndUpdate and only if something was invalidated
			// meanwhile. Example: Begin, Begin, Invalidate, End (count 1, nothing happens), End
			// (count 0, one repaint).
			if ((updateCount == 0) && (needUpdate))
				InvalidateCore( GetBoundedBox() );
		}
		#endregion
		#region public event InvalidateEventHandler Invalidated
		/// <summary>
		/// Custom accessors update the backing delegate without a lock, using a compare-and-swap
		/// retry loop.
		/// </summary>
		public event InvalidateEventHandler Invalidated
		{
			add 
			{
				InvalidateEventHandler oldEventHandler;
				InvalidateEventHandler currentEventHandler = dch;
				InvalidateEventHandler newEventHandler;
				// Each pass combines or removes against a snapshot and swaps it in only if dch
				// still holds that snapshot; otherwise CompareExchange returns the newer value and
				// the loop retries with it, so concurrent subscriptions are not lost.
				do
				{
					oldEventHandler = currentEventHandler;
					newEventHandler = (InvalidateEventHandler)Delegate.Combine(oldEventHandler, value);
					currentEventHandler = Interlocked.CompareExchange<InvalidateEventHandler>(ref dch, newEventHandler, oldEventHandler);
				}
				while (currentEventHandler != oldEventHandler);
			}
			remove 
			{
				InvalidateEventHandler oldEventHandler;
				InvalidateEventHandler currentEventHandler = dch;
				InvalidateEventHandler newEventHandler;
				do
				{
					oldEventHandler = currentEventHandler;
					newEventHandler = (InvalidateEventHandler)Delegate.Remove(oldEventHandler, value);
					currentEventHandler = Interlocked.CompareExchange< InvalidateEventHandler >(ref dch, newEventHandler, oldEventHandler);
				}
				while (currentEventHandler != oldEventHandler);
			}
		}
		#endregion
		#endregion

		#region public override IElement GetElementAt( Vector point )
		/// <summary>
		/// Falls back to the instrument itself when no child is hit, so callers never receive null
		/// from this override.
		/// </summary>
		public override IElement GetElementAt( Vector point )
		{
			IElement element = base.GetElementAt( point );
			if (element == null)
				return this;

			return element;
		}
		#endregion
		#region public override Style GetStyle( string name )
		/// <summary>
		/// Local styles are searched first with exact, case-sensitive comparison, so a local
		/// "Default" shadows one with the same name in StyleProvider; null is returned when neither
		/// source matches.
		/// </summary>
		public override Style GetStyle( string name )
		{
			foreach (Style style in styles)
			{
				if (style.Name == name)
					return style;
			}

			if (StyleProvider != null)
			{

				foreach (Style style in StyleProvider.Styles)
				{
					if (style.Name == name)
						return style;
				}
			}

			return null;
		}
		#endregion

		#region public override GarteTo.Framework.Drawing.VectorRectangle GetBoundedBox()
		/// <summary>
		/// Always the instrument rectangle; children that extend beyond Size do not enlarge it.
		/// </summary>
		public override GarteTo.Framework.Drawing.VectorRectangle GetBoundedBox()
		{ return Bounds; }
		#endregion

		#region public GarteTo.Framework.Drawing.VectorRectangle GetDockingBounds
		/// <summary>
		/// Without a bevel the whole Bounds area is available for docking; with one, the bevel
		/// decides the reduced area from Bounds.
		/// </summary>
		public VectorRectangle GetDockingBounds()
		{
			VectorRectangle result = Bounds;

			if (Bevel != null)
				result = Bevel.GetDockingBounds( Bounds );

			return result;
		}
		#endregion

		#region public void ResetDataSources()
		/// <summary>
		/// Depth-first walk: each IDataReceiver is notified before its children, and the instrument
		/// itself is the first element visited.
		/// </summary>
		private void ResetDataSourceInElement( Element element )
		{
			if ((element is IDataReceiver))
				(element as IDataReceiver).DataSourceChanged();

			Composite composite = element as Composite;

			if (composite != null)
			{
				foreach (Element childElement in composite.Elements)
					ResetDataSourceInElement( childElement );
			}
		}

		/// <summary>
		/// Entry point of the recursive walk; called from the DataContext setter and available for
		/// a manual refresh.
		/// </summary>
		public void ResetDataSources()
		{ ResetDataSourceInElement( this ); }
		#endregion

		/// <summary>
		/// Returns null for a null source, which GetPropertyNames turns into an empty array.
		/// </summary>
		private PropertyDescriptorCollection GetProperties( object dataSource )
		{
            if (dataSource == null)
                return null;
			
			PropertyDescriptorCollection properties = DataBindingUtilities.GetListItemProperties( dataSource );
			return properties;
		}

		/// <summary>
		/// Returns property names in descriptor order, or an empty array when the object is null or
		/// exposes no descriptors.
		/// </summary>
		public string[] GetPropertyNames( object obj )
		{
			string[] propertyNames = new string[0];

			PropertyDescriptorCollection properties = GetProperties( obj );

			if (properties != null)
			{
				int count = properties.Count;
				propertyNames = new string[count];
				for (int i = 0; i < count; i++)
					propertyNames[ i ] = properties[ i ].Name;
			}

			return propertyNames;
		}

		/// <summary>
		/// IExpressionSite
		/// </summary>
		#region public object GetObject( string name )
		public override object GetObject( string name )
		{
			// 1. Пробуем прочитать из элементов этого инструмента
			object result =  GetByName( name );
			// A matching element name wins over any data source with the same name.
			if (result != null)
				return result;

			// 2. Пробуем прочитать из данных
			if (DataContext != null)
			{
				// 2.1 Данные - список объектов
				if (!name.Contains( "." )) // массив объектов
					return DataContext.GetDataList( name );

				// 2.2 Данные состоят из объектов
				string[] sub = name.Split( '.' );
				// Only the first two dot-separated parts are used: "Orders.Total.Sum" becomes
				// source "Orders" and property "Total", and the rest is ignored. Without a
				// DataContext, dotted names fall through to null.
				string source = sub[ 0 ];
				string property = sub[ 1 ];

				// The data list is used only when it is enumerable; any other result leads to
				// null.
				IEnumerable collection = DataContext.GetDataList( source ) as IEnumerable;

				GetObject( property );

				if (collection != null)
				{
					// Names come from the item properties of the list, not from the list object
					// itself.
					List<string> propertyNames = new List<string>( GetPropertyNames( collection ) );

					// The property must match an item property name exactly; otherwise the method
					// returns null.
					if (propertyNames.Contains( property ))
					{
						// Only the first item is read, so "Orders.Total" yields the Total of the
						// first order rather than an aggregate.
						object firstItem = DataBindingUtilities.GetFirstItemByEnumerable( collection );
						PropertyDescriptorCollection propDescriptions =
							DataBindingUtilities.GetListItemProperties( collection );

						// The property name is evaluated as an expression against a site wrapping
						// that first item and its descriptors.
						Expression expr = new Expression( property );
						object ret = expr.Evaluate( typeof( object ), new ExpressionSite( firstItem, propDescriptions ) );

						return ret;
					}
				}
			}
			// Reached when no element matches and the data context is missing or cannot resolve
			// the name.
			return null;
		}

		/// <summary>
		/// Expression site bound to a single data item: "$value" in any letter case returns the
		/// item itself, other names are read through the property descriptors, and no functions are
		/// available.
		/// </summary>
		private class ExpressionSite : IExpressionSite
		{
			public ExpressionSite( object element, PropertyDescriptorCollection properties )
			{
				this.element = element;
				this.properties = properties;
			}

			public IFunction GetFunction( string name )
			{
				return null;
			}

			public object GetObject( string name )
			{
				if (name.ToLower() == "$value")
					return element;

				// An unknown property name throws a plain Exception instead of returning null.
				PropertyDescriptor desc = properties[name];

				if (desc == null)
					throw new Exception();

				return properties[name].GetValue( element );
			}
			private object element;
			private PropertyDescriptorCollection properties;
		}

		#endregion

		#region public IFunction GetFunction( string name )
		/// <summary>
		/// Only functions registered in CustomFunctions are visible to expressions evaluated
		/// against this instrument.
		/// </summary>
		public override IFunction GetFunction( string name )
		{
			if (CustomFunctions.ContainsKey( name ))
				return CustomFunctions[ name ];

			return null;
		}
		#endregion

		#region Parameters handling
		#region public object GetParameterValue( string parameterName )
		/// <summary>
		/// Resolves a parameter to an element by ElementName and then to a property by PropertyName
		/// through TypeDescriptor. A missing parameter or element throws InvalidOperationException,
		/// while a missing property returns null.
		/// </summary>
		public object GetParameterValue( string parameterName )
		{
			Parameter parameter = Parameters[ parameterName ];
			if (parameter == null)
				throw new InvalidOperationException( "Can't find parameter: " + parameterName );

			Element element = GetByName( parameter.ElementName );

			if (element == null)
				throw new InvalidOperationException( "Can't find element: " + parameter.ElementName );

			PropertyDescriptorCollection properties = TypeDescriptor.GetProperties( element );

			if (properties != null)
			{
				PropertyDescriptor propertyDescriptor = properties[ parameter.PropertyName ];
				if (propertyDescriptor != null)
				{
					object result = propertyDescriptor.GetValue( element );
					return result;
				}
			}

			return null;
		}
		#endregion

		#region public void SetParameterValue( string parameterName, object parameterValue )
		/// <summary>
		/// Uses the same resolution as GetParameterValue, but a missing property is silently
		/// skipped; any type conversion or validation of the value is left to the property
		/// descriptor.
		/// </summary>
		public void SetParameterValue( string parameterName, object parameterValue )
		{
			Parameter parameter = Parameters[ parameterName ];
			if (parameter == null)
				throw new InvalidOperationException( "Can't find parameter: " + parameterName );

			Element element = GetByName( parameter.ElementName );

			if (element == null)
				throw new InvalidOperationException( "Can't find element: " + parameter.ElementName );

				PropertyDescriptorCollection properties = TypeDescriptor.GetProperties( element );

			if (properties != null)
			{
				PropertyDescriptor propertyDescriptor = properties[ parameter.PropertyName ];
				if (propertyDescriptor != null)
				{
					propertyDescriptor.SetValue( element, parameterValue );
				}
			}
		}
		#endregion
		#endregion

		#region IElement Members
		#region public override void OnPaint( GarteTo.Framework.Model.PaintArguments args )
		/// <summary>
		/// Adapter used as the export paint callback: it wraps the export's graphic stream in paint
		/// arguments with an empty rectangle.
		/// </summary>
		private void Paint( GraphicStream gs )
		{
			Paint( new PaintArguments( gs, VectorRectangle.Empty, null ) );
		}

		/// <summary>
		/// Order matters: background fill first, then the bevel over it, then the child elements on
		/// top.
		/// </summary>
		public override void OnPaint( PaintArguments args )
		{
			args.Stream.FillRectangle( Fill, Bounds, 0 );

			if ( Bevel != null )
				Bevel.Paint( Bounds, args.Stream );

			base.OnPaint( args );
		}
		#endregion
		#endregion

		#region Image generation

		#region public Image CreateImage(int width, int height)
		/// <summary>
		/// The output is a bitmap of the requested pixel size, while the content extent passed to
		/// the export is the instrument Size.
		/// </summary>
		public Image CreateImage( int width, int height )
		{
			
			BmpExport bmpExport = new BmpExport( new Vector( width, height ) );
			return bmpExport.CreateImage( new Export.PaintCallBack( Paint ), Size );
		}
		#endregion

		#region public Image CreateImage(int width, int height, float scale)
		/// <summary>
		/// The scale is multiplied into the pixel size: 200 x 100 at scale 1.5 gives a 300 x 150
		/// bitmap.
		/// </summary>
		public Image CreateImage( int width, int height, float scale )
		{
			BmpExport bmpExport = new BmpExport( new Vector( width * scale, height * scale ) );
			return bmpExport.CreateImage( new Export.PaintCallBack( Paint ), Size );
		}
		#endregion

		#region public Image CreateImage(float resolution, float scale)
		/// <summary>
		/// The resolution is truncated to an integer, so 96.7 becomes 96.
		/// </summary>
		public Image CreateImage( float resolution, float scale )
		{
			BmpExport bmpExport = new BmpExport( (int)resolution, scale );
			return bmpExport.CreateImage( new Export.PaintCallBack( Paint ), Size );
		}
		#endregion

		#region public Image CreateImage(float resolution)
		/// <summary>
		/// Only the resolution is given; the remaining settings are left to BmpExport.
		/// </summary>
		public Image CreateImage( float resolution )
		{
			BmpExport bmpExport = new BmpExport( (int)resolution );
			return bmpExport.CreateImage( new Export.PaintCallBack( Paint ), Size );
		}
		#endregion

		#region public Image CreateImage()
		/// <summary>
		/// Relies entirely on BmpExport defaults for size and resolution.
		/// </summary>
		public Image CreateImage()
		{
			BmpExport bmpExport = new BmpExport();
			return bmpExport.CreateImage( new Export.PaintCallBack( Paint ), Size );
		}
		#endregion

		#region SaveAsImage methods

		/// <summary>
		/// Raster formats get size, resolution and scale applied through SetSize; Flash and SVG
		/// exports are returned before SetSize runs, so these settings are not applied to them. Any
		/// other format value throws.
		/// </summary>
		private Export CreateExport( PictureFormat format, Vector size, int resolution , double scale)
		{
			ImageExport imageExport = null;

			switch (format)
			{
				case PictureFormat.Bmp:
					imageExport = new BmpExport();
					break;
				case PictureFormat.Gif:
					imageExport = new GifExport();
					break;
				case PictureFormat.Jpeg:
					imageExport = new JpegExport();
					break;
				case PictureFormat.Png:
					imageExport = new PngExport();
					break;
				case PictureFormat.Flash:
					return new FlashExport();
				case PictureFormat.Svg:
					return new SVGExport();
				default:
					throw ExceptionBuilder.NotImplementedFor( format.ToString() );
			}

			SetSize( imageExport, size, resolution, scale );

			return imageExport;
		}

		/// <summary>
		/// A zero or empty argument means "keep the export's default": only a non-empty size, a
		/// positive resolution or a positive scale is applied, and supplying a size also switches
		/// the export to Size mode.
		/// </summary>
		private void SetSize( ImageExport imageExport, Vector size, int resolution, double scale)
		{
			if ( size != Vector.Empty )
			{ 
				imageExport.Size = size;
				imageExport.Mode = ImageExport.SizeMode.Size;
			}
			if ( resolution > 0 )
				imageExport.Resolution = resolution;
			if ( scale > 0 )
				imageExport.Scale = scale;
		}

		#region public void SaveAsImage(Stream stream, int width, int height, GarteTo.Framework.Drawing.PictureFormat format)
		/// <summary>
		/// Size-based overload: resolution and scale are passed as 0, so the export keeps its own
		/// values for them.
		/// </summary>
		public void SaveAsImage( Stream stream, int width, int height, PictureFormat format )
		{
			Export export = CreateExport( format, new Vector( width, height ), 0, 0  );
			export.Save( stream, new Export.PaintCallBack( Paint ), this.Size );
		}
		#endregion

		#region public void SaveAsImage(Stream stream, int width, int height, float scale, GarteTo.Framework.Drawing.PictureFormat format)
		/// <summary>
		/// The scale is baked into the output size (400 x 300 at scale 2 gives 800 x 600), and 0 is
		/// passed as the export scale so it is not applied twice.
		/// </summary>
		public void SaveAsImage( Stream stream, int width, int height, float scale, PictureFormat format )
		{
			Export export = CreateExport( format, new Vector( width * scale, height * scale ), 0, 0 );
			export.Save( stream, new Export.PaintCallBack( Paint ), this.Size );
		}
		#endregion

		#region public void SaveAsImage(Stream stream, GarteTo.Framework.Drawing.PictureFormat format)
		/// <summary>
		/// No size, resolution or scale is supplied, so the export defaults decide the output
		/// dimensions.
		/// </summary>
		public void SaveAsImage( Stream stream, PictureFormat format )
		{
			Export export = CreateExport( format, Vector.Empty, 0 , 0 );
			export.Save( stream, new Export.PaintCallBack( Paint ), this.Size );
		}
		#endregion

		#region public void SaveAsImage(Stream stream, float resolution, GarteTo.Framework.Drawing.PictureFormat format)
		/// <summary>
		/// The resolution is truncated to an integer before it is passed on.
		/// </summary>
		public void SaveAsImage( Stream stream, float resolution, PictureFormat format )
		{
			Export export = CreateExport( format, Vector.Empty, (int)resolution , 0);
			export.Save( stream, new Export.PaintCallBack( Paint ), this.Size );
		}
		#endregion

		#region public void SaveAsImage(Stream stream, float resolution, float scale, GarteTo.Framework.Drawing.PictureFormat format)
		/// <summary>
		/// Both the truncated resolution and the scale are passed to the export; the size stays
		/// empty.
		/// </summary>
		public void SaveAsImage( Stream stream, float resolution,float scale, PictureFormat format )
		{
			Export export = CreateExport( format, Vector.Empty, (int)resolution , scale);
			export.Save( stream, new Export.PaintCallBack( Paint ), this.Size );
		}
		#endregion

		/// <summary>
		/// Always produces a JPEG export; the quality is set before sizing, and the size,
		/// resolution and scale follow the same zero-means-default rules.
		/// </summary>
		private Export CreateJpegExport( int jpegQuality, Vector size, int resolution, double scale )
		{
			JpegExport export = new JpegExport();
			export.JpegQuality = jpegQuality;
			SetSize( export, size, resolution, scale );
			return export;
		}

		#region public void SaveAsImage(Stream stream, int width, int height, int jpegQuality)
		/// <summary>
		/// JPEG counterpart of the width and height overload; the quality value is passed through
		/// unchanged.
		/// </summary>
		public void SaveAsImage( Stream stream, int width, int height, int jpegQuality )
		{
			Export export = CreateJpegExport( jpegQuality, new Vector( width, height ), 0, 0 );
			export.Save( stream, new Export.PaintCallBack( Paint ), this.Size );
		}
		#endregion

		#region public void SaveAsImage(Stream stream, int width, int height, float scale, int jpegQuality)
		public void SaveAsImage( Stream stream, int width, int height, float scale, int jpegQuality )
		{
			// As with the other formats, the scale is folded into the pixel size and the export
			// scale stays unset.
			Export export = CreateJpegExport( jpegQuality, new Vector( width * scale, height * scale), 0, 0 );
			export.Save( stream, new Export.PaintCallBack( Paint ), this.Size );
		}
		#endregion

		#region public void SaveAsImage(Stream stream, int jpegQuality)
		public void SaveAsImage( Stream stream, int jpegQuality )
		{
			Export export = CreateJpegExport( jpegQuality, Vector.Empty, 0, 0 );
			export.Save( stream, new Export.PaintCallBack( Paint ), this.Size );
		}
		#endregion

		#region public void SaveAsImage(Stream stream, float resolution, int jpegQuality)
		public void SaveAsImage( Stream stream, float resolution, int jpegQuality )
		{
			Export export = CreateJpegExport( jpegQuality, Vector.Empty, (int)resolution, 0 );
			export.Save( stream, new Export.PaintCallBack( Paint ), this.Size );
		}
		#endregion

		#region public void SaveAsImage(Stream stream, float resolution, float scale, int jpegQuality)
		public void SaveAsImage( Stream stream, float resolution, float scale, int jpegQuality )
		{
			Export export = CreateJpegExport( jpegQuality, Vector.Empty, (int)resolution, scale );
			export.Save( stream, new Export.PaintCallBack( Paint ), this.Size );
		}
		#endregion

		#region public void SaveAsImage(string filename, int width, int height, Format format)
		/// <summary>
		/// File overloads open the file with FileMode.Create, which replaces an existing file, and
		/// the using block disposes the stream even when exporting throws.
		/// </summary>
		public void SaveAsImage( string filename, int width, int height, PictureFormat format )
		{
			using ( FileStream stream = new FileStream( filename, FileMode.Create ) )
			{
				SaveAsImage( stream, width, height, format );
			}
		}
		#endregion

		#region public void SaveAsImage(string filename, int width, int height, float scale, Format format)
		public void SaveAsImage( string filename, int width, int height, float scale, PictureFormat format )
		{
			using ( FileStream stream = new FileStream( filename, FileMode.Create ) )
			{
				SaveAsImage( stream, width, height, scale, format );
			}
		}
		#endregion

		#region public void SaveAsImage(string filename, GarteTo.Framework.Drawing.PictureFormat format)
		public void SaveAsImage( string filename, PictureFormat format )
		{
			using ( FileStream stream = new FileStream( filename, FileMode.Create ) )
			{
				SaveAsImage( stream, format );
			}
		}
		#endregion

		#region public void SaveAsImage(string filename, float resolution, GarteTo.Framework.Drawing.PictureFormat format)
		public void SaveAsImage( string filename, float resolution, PictureFormat format )
		{
			using ( FileStream stream = new FileStream( filename, FileMode.Create ) )
			{
				SaveAsImage( stream, resolution, format );
			}
		}
		#endregion

		#region public void SaveAsImage(string filename, float resolution, float scale, GarteTo.Framework.Drawing.PictureFormat format)
		public void SaveAsImage( string filename, float resolution, float scale, PictureFormat format )
		{
			using ( FileStream stream = new FileStream( filename, FileMode.Create ) )
			{
				SaveAsImage( stream, resolution, scale , format );
			}
		}
		#endregion

		#region public void SaveAsImage(string filename, int width, int height, int jpegQuality)
		/// <summary>
		/// Same overwrite and dispose behaviour as the other file overloads, routed through the
		/// JPEG stream overload.
		/// </summary>
		public void SaveAsImage( string filename, int width, int height, int jpegQuality )
		{
			using ( FileStream stream = new FileStream( filename, FileMode.Create ) )
			{
				SaveAsImage( stream, width, height, jpegQuality );
			}
		}
		#endregion

		#region public void SaveAsImage(string filename, int width, int height, float scale, int jpegQuality)
		public void SaveAsImage( string filename, int width, int height, float scale, int jpegQuality )
		{
			using ( FileStream stream = new FileStream( filename, FileMode.Create ) )
			{
				SaveAsImage( stream, width, height, scale, jpegQuality );
			}
		}
		#endregion

		#region public void SaveAsImage(string filename, int jpegQuality)
		public void SaveAsImage( string filename, int jpegQuality )
		{
			using ( FileStream stream = new FileStream( filename, FileMode.Create ) )
			{
				SaveAsImage( stream, jpegQuality );
			}
		}
		#endregion

		#region public void SaveAsImage(string filename, float resolution, int jpegQuality)
		public void SaveAsImage( string filename, float resolution, int jpegQuality )
		{
			using ( FileStream stream = new FileStream( filename, FileMode.Create ) )
			{
				SaveAsImage( stream, resolution, jpegQuality );
			}
		}
		#endregion

		#region public void SaveAsImage(string filename, float resolution, float scale, int jpegQuality)
		public void SaveAsImage( string filename, float resolution, float scale, int jpegQuality )
		{
			using ( FileStream stream = new FileStream( filename, FileMode.Create ) )
			{
				SaveAsImage( stream, resolution, scale, jpegQuality );
			}
		}
		#endregion

		#endregion
		#endregion

		#region Serialization
		/// <summary>
		/// Overwrites an existing file; the stream is disposed even if serialization fails.
		/// </summary>
		public void Write( string filename )
		{
			using ( FileStream stream = new FileStream( filename, FileMode.Create ) )
			{
				Write( stream );
			}
		}

		public void Write( Stream stream )
		{
			XSerializationManager.Write( this, stream );
		}

		/// <summary>
		/// The "as" cast makes both Read overloads return null when the stored root object is not
		/// an Instrument.
		/// </summary>
		public static Instrument Read( string filename )
		{
			return XSerializationManager.Read( filename ) as Instrument;
		}

		public static Instrument Read( Stream stream )
		{
			return XSerializationManager.Read( stream ) as Instrument;
		}
		#endregion

		#region Designer

		/// <summary>
		/// Builds a designer form configured to create Instrument documents, with the "imk"
		/// extension, a toolbar filled from the element categories, an expressions property grid, a
		/// test button and an about dialog.
		/// </summary>
		public static DesignerForm CreateInstrumentDesignerForm()
		{
			DesignerForm designerForm = new DesignerForm();

			designerForm.NewElementType = typeof( Instrument );

			designerForm.DefaultExtention = "imk";

			designerForm.ToolBarElements.Clear();
			// The toolbar is cleared first so it lists only the categories in
			// Element.ControlTypes.
			foreach (Element.CategoryType category in Element.ControlTypes)
				designerForm.ToolBarElements.Add( category );

			designerForm.DefaultInstrumentName = Language.CurrentLanguage.GetString( "Instrumentation.ElemntsNameAndCategories", "Instrument", "Instrument");
			designerForm.Caption = Language.CurrentLanguage.GetString( "Instrumentation.Windows.Forms.Design.DesignerForm", "FormCaption", "Instrument designer" );
			designerForm.DialogFilter = "Instrumentation ModelKit (*.imk)|*.imk| All files (*.*)|*.*";

			designerForm.ShowExpressionsPropertyGrid = true;

			// The handler is static, so no reference to an instrument instance is captured by the
			// form.
			designerForm.AboutFormShow += new EventHandler( ShowAboutForm );

			designerForm.ShowTestToolButton = true;

			return designerForm;
		}

		static private void ShowAboutForm( object sender, EventArgs args )
		{
			using ( AboutForm aboutForm = new AboutForm() )
				aboutForm.ShowDialog();
		}

		#endregion

		
		#region ISupportInitialize Members

		/// <summary>
		/// Nothing has to be suspended when initialization starts; the only work happens in
		/// EndInit.
		/// </summary>
		void ISupportInitialize.BeginInit()
		{
		}

		/// <summary>
		/// One Recalculate after initialization brings derived state up to date with the properties
		/// set during initialization.
		/// </summary>
		void ISupportInitialize.EndInit()
		{
			Recalculate();
		}

		#endregion
	}
}
