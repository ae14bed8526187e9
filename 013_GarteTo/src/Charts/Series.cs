/*
 * A chart series whose points come from its Values collection or, when a view is set, from a bound
 * data source split into named child series. Each data property setter calls
 * OnDataPropertiesChanged, which rebuilds the distinct qualitative arguments and then runs
 * CreateSeries, turning each sorted named collection from SeriesDataBindingHelper into a child
 * Series that shares this series' axes and style and has a cloned view. Painting and hit testing
 * go to those children when any exist, otherwise to elements added through AddElement. Failures
 * during a rebuild are caught and kept in Error instead of being thrown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Localization;
using GarteTo.Framework.Model;
using GarteTo.Framework.Model.Design;
using GarteTo.Framework.Serialization;
using GarteTo.Framework.Utilities;
using GarteTo.Framework;
using GarteTo.Charts.Design;
using Element = GarteTo.Instrumentation.Model.Element;
using ElementCollection = GarteTo.Instrumentation.Model.ElementCollection;

namespace GarteTo.Charts
{
	[GarteTo.Framework.Drawing.ToolboxImage(typeof(GarteTo.Charts.Series))]
    [System.ComponentModel.Designer(typeof(SeriesDesigner), typeof(ElementDesigner))]	
	[ComVisible(true)]
	public class Series : SeriesBase, GarteTo.Instrumentation.Model.IDataReceiver
	{
#region Fields
		/// <summary>
		/// Drawing elements added through AddElement; painted and hit tested only when no internal
		/// series exist.
		/// </summary>
		private ElementCollection seriesElements = new ElementCollection();
		private SeriesView view = null;
		private SeriesValueCollection values = new SeriesValueCollection();
		private string dataSource = null;
		private string dataMember = string.Empty;
		private string seriesSplitter = string.Empty;
		/// <summary>
		/// Set on child series built by CreateSeries to point back to the series that made them.
		/// </summary>
		private Series parentSeries;
		/// <summary>
		/// Last exception from a data rebuild or an argument conversion; cleared at the start of
		/// each CreateSeries that runs with a view set.
		/// </summary>
		private Exception error;		
		/// <summary>
		/// Child series built from the data source, one per named collection; null when no view is
		/// set or the data yielded no collections.
		/// </summary>
		private Series[] internalSeries;
		private SeriesBindingCollection bindings = new SeriesBindingCollection();
		private bool autoArgument = true;
		private SortingType sortingType = SortingType.None;
		private string sort = string.Empty;
		/// <summary>
		/// Cache of distinct arguments in Values order, rebuilt on data and value changes.
		/// </summary>
		private object[] qualitativeArguments;
		private SortingType seriesSortingType = SortingType.None;
		private string caption;
#endregion							
				
#region Public properties
		
		[DefaultValue(null)]
		[LocalizableDescription("Charts.Description", "SeriesBase.SeriesView", "Determines a series view type that is used for series data presentation.")]
		[XSerializable]
		[Category("Appearance")]
		public SeriesView View
		{
			get
			{
				return view;
			}

			set
			{
				// Detach the old view first so it stops raising ViewChanged here and no longer
				// points at this series.
				if (this.view != value)
				{
					if (View != null)
					{
						View.SeriesViewChanged -= new EventHandler(ViewChanged);
						View.Series = null;
					}

					view = value;

					if (View != null)
					{
						View.SeriesViewChanged += new EventHandler(ViewChanged);
						View.Series = this;
					}

					// The view supplies the value type used for binding, so a new view means the
					// data is rebuilt.
					OnDataPropertiesChanged();
				}
			}
		}
		

		[Editor(typeof(SeriesValueCollectionEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[Browsable(false)]
		[Category("Data")]
		[XSerializable]
		public SeriesValueCollection Values
		{
			get
			{ 
				return values;
			}
		}
		
		
		[XSerializable]
		[Category("Data")]
		[DefaultValue(null)]
		[LocalizableDescription("Charts.Description", "Series.DataSource", "Determines data source name.")]
		[Editor(typeof(DataSourceEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public string DataSource
		{
			get
			{
				return dataSource;
			}
			
			set
			{
				if (dataSource != value)
				{
					dataSource = value;
					OnDataPropertiesChanged();
				}
			}
		}

		[DefaultValue("")]
		[XSerializable]
        [Browsable(false)]
		public string DataMember
		{
			get
			{
				return dataMember;
			}

			set
			{			
				// Null counts as empty for the comparison, but the untrimmed value is what gets
				// stored.
				string str = string.Empty;
				if (value != null)
					str = value.Trim();

				if (str != dataMember)
				{
					dataMember = value;
					OnDataPropertiesChanged();
				}
			}
		}
		
		[XSerializable]
		[Browsable(false)]
		[DefaultValue("")]
		public string SeriesSplitter
		{
			get
			{
				return seriesSplitter;
			}

			set
			{
				string str = string.Empty;
				if (value != null)
					str = value.Trim();

				if (str != seriesSplitter)
				{
					seriesSplitter = value;
					OnDataPropertiesChanged();
				}
			}
		}

        [Browsable(false)]
		[XSerializable]
		[Category("Data")]		
		public SeriesBindingCollection Bindings
		{
			get
			{
				return bindings;
			}
		}


		[DefaultValue(true)]		
		[XSerializable]
		[Category("Data")]
		[LocalizableDescription("Charts.Description", "Series.AutoArgument", "Indicates whether the arguments for points will be automatically assigned.")]
		public bool AutoArgument
		{
			get
			{
				return autoArgument;
			}

			set
			{
				if (autoArgument != value)
				{
					autoArgument = value;
					OnDataPropertiesChanged();
				}
			}
		}  

		[LocalizableDescription("Charts.Description", "Series.SortingType", "Determines sorting order.")]
		[XSerializable]		
		[DefaultValue(SortingType.None)]
        [Browsable(false)]
		public SortingType SortingType
		{
			get
			{ 
				return sortingType;
			}
			set
			{ 
				if (sortingType != value)
				{
					sortingType = value;
					OnDataPropertiesChanged();
				}
			}
		}

		[XSerializable]
		[DefaultValue("")]
		[Browsable(false)]
		public string Sort
		{
			get
			{
				return sort;
			}

			set
			{
				if (sort != value)
				{
					sort = value;
					OnDataPropertiesChanged();
				}
			}
		}

		[XSerializable]
		[Browsable(false)]
		[DefaultValue(SortingType.None)]
		public SortingType SeriesSortingType
		{
			get
			{
				return seriesSortingType;
			}

			set
			{
				if (seriesSortingType != value)
				{
					seriesSortingType = value;
					OnDataPropertiesChanged();
				}
			}
		}

		[Category("Behaviour")]
		[XSerializable]
		[LocalizableDescription("Charts.Description", "Series.Caption", "Determines series caption.")]
		public string Caption
		{
			get
			{
				// Falls back to Name while no caption is set, so ShouldSerializeCaption reports
				// only an explicit caption.
				if (caption != null)
					return caption;

				return Name;
			}
			set
			{
				caption = value;
				// Triggers a rebuild even when the value is unchanged; CreateSeries passes Caption
				// as the default series name.
				OnDataPropertiesChanged();
			}
		}

		

		/// <summary>
		/// Designer serialization hook: Caption is written only when set explicitly, not when it
		/// mirrors Name.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[ExcludeDocumentation]
		public bool ShouldSerializeCaption()
		{
			return caption != null;
		}

		[ExcludeDocumentation]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetCaption()
		{
			this.caption = null;
		}

		internal Series ParentSeries
		{
			get
			{
				return parentSeries;
			}
			
			set
			{
				parentSeries = value;
			}
		}

        [Browsable(false)]
		public Exception Error
		{
			get
			{
				return error;
			}

			set
			{
				this.error = value;
			}
		}

		
#endregion


#region Constructors
		public Series() : this(true) {}
		
		/// <summary>
		/// Child series from CreateEmptySeries pass false, so filling their Values raises no
		/// argument rebuild or axis change there.
		/// </summary>
		private Series(bool addEventHandlers)
		{
			if (addEventHandlers)
			{
				Values.CollectionChanged += new EventHandler(Values_CollectionChanged);
				Bindings.SeriesBindingCollectionChanged += new EventHandler(BindingsChanged);
			}
		}		
#endregion
		
#region Public methods

		/// <summary>
		/// Gathers the data range along one axis from Values only, not from internal series; any
		/// other axis type returns Bounds.Empty.
		/// </summary>
		public Bounds GetSimpleBounds(AxisType axisType)
		{
			Bounds bounds = Bounds.Empty;
			switch (axisType)
			{
				case AxisType.Argument:
					foreach (SeriesValueBase seriesValue in Values) 
					{
						// Arguments go through GetArgumentBySeriesValue, which throws for an
						// argument that cannot be converted under the numerical scale.
						bounds.Union(new Bounds(GetArgumentBySeriesValue(seriesValue)));
					}

					// Pads both ends by the view's side indent; arguments 1..5 with indent 0.5
					// give bounds 0.5..5.5.
					if (!bounds.IsEmpty && View != null)
					{
						double sideIndent = View.GetSideIndent();
						bounds.Union(bounds.Min - sideIndent);
						bounds.Union(bounds.Max + sideIndent);
					}
						
				break;
				case AxisType.Value:
					foreach (SeriesValueBase seriesValue in Values) 
					{
						bounds.Union(seriesValue.GetValueBounds());
					}
				break;

			}

			return bounds;
		}

		public override void OnPaint(PaintArguments args, Fill fill, Stroke stroke)
		{
			// Internal series take over drawing entirely; the elements list is drawn only when
			// none exist.
			Series[] series = GetInternalSeries();
			if (series != null && series.Length > 0)
			{
				foreach (Series ser in series)
				{
					ser.OnPaint(args, fill, stroke);
				}
			}
			else
			{
				foreach (Element element in seriesElements)
				{
					element.OnPaint(args, fill, stroke);
				}
			}
		}
		
		[Browsable(false)]
		public override ChartLayer DefaultLayer
		{
			get { return ChartLayer.Series; }
		}

		public override void PaintSelf(PaintArguments args)
		{
			Series[] series = GetInternalSeries();
			if (series != null && series.Length > 0)
			{
				foreach (Series ser in series)
				{
					ser.PaintSelf(args);
				}
			}
			else
			{
				foreach (Element element in this.seriesElements)
				{
					element.OnPaint(args);
				}
			}
		}

		public void ClearElements()
		{
			seriesElements.Clear();
		}

		public void AddElement(Element element)
		{
			seriesElements.Add(element);
		}

		public void AddElements(Element[] elements)
		{
			seriesElements.AddRange(elements);
		}
		
		/// <summary>
		/// Maps a value's argument to a number: the numerical scale converts it to double, the
		/// qualitative scale asks the argument axis for that argument's position.
		/// </summary>
		public double GetArgumentBySeriesValue(SeriesValueBase seriesValue)
		{
			double result = 0;
			switch (ScaleType)
			{
				case ScaleType.Numerical:
					object numValue = TypeUtilities.CastType(seriesValue.Argument, typeof(double));
					// The exception is stored in Error and then thrown.
					if (numValue == null)
						throw this.error = ChartExceptionBuilder.CannotConvertToGivenType(typeof(double), seriesValue.Argument);

					result = (double)numValue;
				break;
            
				case ScaleType.Qualitative:
					// Only values held in this series' Values may be mapped qualitatively.
					if (!Values.Contains(seriesValue))
					{
						throw this.error = ChartExceptionBuilder.CollectionDoesNotContainsValue("Values", seriesValue);
					}
				
					// Without an argument axis the qualitative result stays 0, and any other scale
					// type also returns 0.
					if (ArgumentAxis != null)
						return ArgumentAxis.GetValueByQualitativeArgument(seriesValue.Argument);
				break;
			}
			return result;
		}

		public double GetArgumentByIndex(int index)
		{
			int seriesLength = Values.Count;

			// The valid range is 0 to Count - 1.
			if (index < 0 || index >= seriesLength)
				throw ExceptionBuilder.ArgumentOutOfRange("index");

			return GetArgumentBySeriesValue(Values[index]);
		}

		/// <summary>
		/// Turns a data pair into a drawing position: each axis converts its own number, and the
		/// result goes into X or Y by that axis' direction; both axes must be set.
		/// </summary>
		internal Vector GetPoint(double argument, double value)
		{
			if (ArgumentAxis == null)
				throw ChartExceptionBuilder.AxisNotSet("Argument", Name);
			
			if (ValueAxis == null)
				throw ChartExceptionBuilder.AxisNotSet("Value", Name);
			
			Vector v = Vector.Empty;
			double argumentCoord = ArgumentAxis.ValueToBoundedCoordinate(argument);
			double valueCoord = ValueAxis.ValueToBoundedCoordinate(value);

			switch (ArgumentAxis.Direction)
			{
				case AxisDirection.X:
					v.X = argumentCoord;
				break;
				case AxisDirection.Y:
					v.Y = argumentCoord;
				break;
				default:
					throw new NotImplementedException();
			}

			switch (ValueAxis.Direction)
			{
				case AxisDirection.X:
					v.X = valueCoord;
				break;
				case AxisDirection.Y:
					v.Y = valueCoord;
				break;
				default:
					throw new NotImplementedException();
			}
			
			return v;
		}

		
		private Series[] GetInternalSeries()
		{
			return internalSeries;
		}

		/// <summary>
		/// Callers always get at least one series: the internal ones when built, otherwise this
		/// series alone.
		/// </summary>
		public override Series[] GetSeries()
		{
			if (internalSeries != null)
				return internalSeries;
			else
				return new Series[] {this};			
		}


		/// <summary>
		/// Returns true on the first hit, checking internal series if any exist, otherwise the
		/// drawn elements.
		/// </summary>
		public override bool GetHitTest(Vector point)
		{
			Series[] series = GetInternalSeries();
			if (series != null && series.Length > 0)
			{
				foreach (Series ser in series)
				{
					if (ser.GetHitTest(point))
						return true;
				}
			}
			else
			{
				foreach (Element element in seriesElements)
				{
					if (element.GetHitTest(point))
						return true;
				}
			}
			return false;
		}
		
		
#endregion


#region Internal methods
		
		internal object[] GetQualitativeArguments()
		{
			// An empty cache is rebuilt on every call, so a non-qualitative series or an empty
			// Values repeats the scan each time.
			if (qualitativeArguments == null || qualitativeArguments.Length == 0)
				CreateQualitativeArgumentsArray();

			return qualitativeArguments;
		}
		
		private void CreateQualitativeArgumentsArray()
		{
			// Keeps first occurrences in order and drops repeats, so arguments A, B, A give {A,
			// B}; for any other scale type the array is empty.
			ArrayList list = new ArrayList(Values.Count);
			if (ScaleType == ScaleType.Qualitative) 
			{
				foreach (SeriesValueBase seriesValue in Values)
				{
					if (!list.Contains(seriesValue.Argument))
						list.Add(seriesValue.Argument);
				}
			}

			qualitativeArguments = (object[])list.ToArray(typeof(object));
		}
		
		/// <summary>
		/// Builds a child series without event handlers that copies palette, fill, stroke, legend
		/// settings and scale type and gets a clone of the view, so each child draws like its
		/// parent without holding the same view object.
		/// </summary>
		private Series CreateEmptySeries()
		{
			Series ser = new Series(false);

			ser.Palette = this.Palette;
			ser.Fill = this.Fill;
			ser.Stroke = this.Stroke;

			if (this.View != null)
				ser.View = View.Clone();
			
			ser.DisplayingInLegendType = this.DisplayingInLegendType;
			ser.LegendExpression = this.LegendExpression;
			ser.ScaleType = this.ScaleType;
			return ser;
		}		

		private void InitSeries(ArrayList list)
		{
			foreach (object obj in list)
			{
				Series ser = obj as Series;

				if (ser != null)
				{					
					// Parent, axes and the cleared data source name are all set between BeginInit
					// and EndInit.
					ser.BeginInit();
					ser.Parent = this.Parent;
					ser.ParentSeries = this;
					ser.DataSource = null;
					ser.ValueAxis = ValueAxis;
					ser.ArgumentAxis = ArgumentAxis;
					ser.EndInit();
				}
			}
		}
		
		private void CreateSeries()
		{
			// Cleared first, so with no view, a failed query or no collections the series falls
			// back to its own elements.
			this.internalSeries = null;
			if (View != null)
			{
				System.Collections.IEnumerable objData = GetDataSource() as System.Collections.IEnumerable;

				SeriesDataBindingHelper seriesDataBhelper = 
					new SeriesDataBindingHelper(objData, SeriesSplitter,
					Bindings, AutoArgument, View.GetSeriesValueType(), this.SortingType, this.Sort, this.DataMember, SeriesSortingType);

				// Caption is passed as the default name for the produced collections.
				seriesDataBhelper.DefaultSeriesName = Caption;
				this.error = null;

				NamedSeriesValueCollection[] collections = null;
				// A binding failure is stored in Error and leaves internalSeries null instead of
				// stopping the rebuild.
				try
				{
					collections = seriesDataBhelper.GetSortNamedSeriesValueCollections();
				}
				catch (Exception ex)
				{
					this.Error = ex;
				}

				if (collections != null && collections.Length > 0)
				{
					ArrayList list = new ArrayList();
					foreach (NamedSeriesValueCollection namedCollection in collections)
					{
						Series ser = CreateEmptySeries();
						ser.Name = namedCollection.Key.ToString();
										
						SeriesValueCollection coll = namedCollection.Collection;
						foreach (SeriesValueBase sva in coll)
						{
							ser.Values.Add(sva);
						}

						list.Add(ser);
					}

					// Children get this series' parent and axes before they are published in
					// internalSeries.
					InitSeries(list);
					this.internalSeries = list.ToArray(typeof(Series)) as Series[];
				}
				
			}
		}
		
		/// <summary>
		/// Looks up the DataSource name in the owning instrument's data context; null when there is
		/// no instrument or no context.
		/// </summary>
		public object GetDataSource()
		{			
			Instrumentation.Model.Instrument  inst = this.Instrument;

			if (inst != null && inst.DataContext != null)
				return inst.DataContext.GetDataList(DataSource);

			return null;
		}

		public void DataSourceChanged()
		{
			OnDataPropertiesChanged();
		}

		[ExcludeDocumentation]
		protected override void OnDataPropertiesChanged()
		{
			// Qualitative arguments are rebuilt before CreateSeries, then the base class is
			// notified; any exception goes to Error instead of reaching the property setter.
			try
			{
				CreateQualitativeArgumentsArray();
				CreateSeries();
				base.OnDataPropertiesChanged();
			}
			catch (Exception ex)
			{
				this.Error = ex;
			}
		}

		
		
#endregion


#region Events


		private void BindingsChanged(object sender, EventArgs e)
		{
			OnDataPropertiesChanged();
		}

		/// <summary>
		/// A change to Values alters the argument list and axis range but does not rebuild internal
		/// series.
		/// </summary>
		private void Values_CollectionChanged(object sender, EventArgs e)
		{
			CreateQualitativeArgumentsArray();
			OnAxisPropertiesChanged();
		}
		
		private void ViewChanged(object sender, EventArgs args)
		{
			//Активируем пересоздание данных, потому что при изменении вида из SeriesValueCollection
			//Необходимо извлечь Arguments.
			CreateSeries();
			OnSeriesBaseChanged();
		}
		
		protected override void OnStyleChanged()
		{
			base.OnStyleChanged();
			OnSeriesBaseChanged();
		}
		
		
#endregion
	}
}
