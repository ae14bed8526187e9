using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.InteropServices;

using GarteTo.Framework;
using GarteTo.Framework.Expressions;
using GarteTo.Framework.Utilities;

namespace GarteTo.Charts
{
	/// <summary>
	/// Helper class encapsulate creation of <see cref="SeriesValueCollection"/>.
	/// </summary>
	[ComVisible(true)]
	public class SeriesDataBindingHelper
	{
		#region Properties
			
		/// <summary>
		/// Enumerated on each BindPoints call; when null, BindPoints returns an empty table without
		/// reading any other setting.
		/// </summary>
		private IEnumerable dataSource = null;
		/// <summary>
		/// Gets or sets object that is a data source.
		/// </summary>
		public IEnumerable DataSource
		{
			get { return dataSource; }
			set { dataSource = value; }
		}

		/// <summary>
		/// Expression text that is evaluated against each row to pick its series key. Null or empty
		/// puts every top-level row under DefaultSeriesName.
		/// </summary>
		private string seriesSplitter = string.Empty;
		/// <summary>
		/// Gets or sets the string value that determine the property to split series.
		/// </summary>
		public string SeriesSplitter
		{
			get { return seriesSplitter; }
			set { seriesSplitter = value; seriesSplitterExpression = null; }
		}

		/// <summary>
		/// Must be non-null before BindPoints runs on a data source. Bindings whose SeriesValueName
		/// matches no property of SeriesValueType are ignored.
		/// </summary>
		private SeriesBindingCollection bindings = null;
		/// <summary>
		/// Gets or sets collection of <see cref="SeriesBinding"/> 
		/// for <see cref="SeriesValue"/> properties.
		/// </summary>
		public SeriesBindingCollection Bindings
		{
			get { return bindings; }
			set { bindings = value; }
		}
 
		/// <summary>
		/// The number is 1-based for top-level rows. For rows reached through DataMember it is
		/// 0-based and restarts for each parent row.
		/// </summary>
		private bool autoArgument = false;
		/// <summary>
		/// Gets or sets whether the <see cref="SeriesValue"/> argument 
		/// should be equal to the element number from data source.
		/// </summary>
		public bool AutoArgument
		{
			get { return autoArgument; }
			set { autoArgument = value; }
		}

		/// <summary>
		/// Must derive from SeriesValueBase and have a public parameterless constructor; Activator
		/// creates one instance per row.
		/// </summary>
		private Type seriesValueType = null;
		/// <summary>
		/// Gets or sets class that is inherited from <see cref="SeriesValueBase"/>.
		/// </summary>
		public Type SeriesValueType
		{
			get { return seriesValueType; }
			set { seriesValueType = value; }
		}
		
		/// <summary>
		/// With None, each value's sort object is its row index. Any other setting evaluates Sort
		/// instead, and leaves the sort object null when Sort is empty. Descending reverses the
		/// order within each series.
		/// </summary>
		SortingType sortingType = GarteTo.Charts.SortingType.None;
		/// <summary>
		/// Gets or sets the sorting type of point from data collection.
		/// </summary>
		public SortingType SortingType
		{
			get { return sortingType; }
			set { sortingType = value; }
		}

		string sort = string.Empty;
		/// <summary>
		/// Gets or sets the string value that represents an expression
		/// from data source linking the <see cref="SeriesValue"/> property.
		/// </summary>
		public string Sort
		{
			get { return sort; }
			set { sort = value; }
		}

		string dataMember = string.Empty;
		/// <summary>
		/// Gets or sets the string value that identifies the member of the data source
		/// that returns the collection to draw data points from.
		/// </summary>
		public string DataMember
		{
			get { return dataMember; }
			set { dataMember = value; }
		}

		string defaultSeriesName = "Default";
		/// <summary>
		/// Gets or sets the default series key.
		/// </summary>
		/// <remarks>The binder use this when 
		/// <see cref="SeriesSplitter"/> value is <b>null</b> or empty.</remarks>
		public string DefaultSeriesName
		{
			get { return defaultSeriesName; }
			set { defaultSeriesName = value; }
		}

		private SortingType seriesSortingType = GarteTo.Charts.SortingType.None;
		/// <summary>
		/// Gets or sets the sorting type of <see cref="SeriesValueCollection"/>
		/// (when using <see cref="GetSortNamedSeriesValueCollections"/> method)
		/// </summary>
		public SortingType SeriesSortingType
		{
			get { return seriesSortingType; }
			set { seriesSortingType = value; }
		}

		#endregion

		#region Constructors
		
		/// <summary>
		/// To create new <see cref="SeriesDataBindingHelper"/> object.
		/// </summary>
		public SeriesDataBindingHelper()
		{
		}

		/// <summary>
		/// To create new <see cref="SeriesDataBindingHelper"/> object.
		/// </summary>
		/// <param name="dataSource">Object that is a date source.</param>
		/// <param name="seriesSplitter">The string value that determine the property to split series.</param>
		/// <param name="bindings"> Collection of <see cref="SeriesBinding"/> 
		/// for <see cref="SeriesValue"/> properties.</param>
		/// <param name="autoArgument">Indicate whether the <see cref="SeriesValue"/> argument 
		/// should be equal to the element number from data source.</param>
		/// <param name="seriesValueType">Class that is inherited from <see cref="SeriesValueBase"/>.</param>
		public SeriesDataBindingHelper(IEnumerable dataSource, string seriesSplitter, SeriesBindingCollection bindings,
		                               bool autoArgument, Type seriesValueType)
		{
			// A setting that no constructor takes keeps its field default: no sorting, empty Sort
			// and DataMember, and the series name "Default".
			this.DataSource = dataSource;
			this.SeriesSplitter = seriesSplitter;
			this.Bindings = bindings;
			this.AutoArgument = autoArgument;
			this.SeriesValueType = seriesValueType;
		}

		/// <summary>
		/// To create new <see cref="SeriesDataBindingHelper"/> object.
		/// </summary>
		/// <param name="dataSource">Object that is a date source.</param>
		/// <param name="seriesSplitter">The string value that determine the property to split series.</param>
		/// <param name="bindings"> Collection of <see cref="SeriesBinding"/> 
		/// for <see cref="SeriesValue"/> properties.</param>
		/// <param name="autoArgument">Indicate whether the <see cref="SeriesValue"/> argument 
		/// should be equal to the element number from data source.</param>
		/// <param name="seriesValueType">Class that is inherited from <see cref="SeriesValueBase"/>.</param>
		/// <param name="sortingType">The sorting type of point from data collection.</param>
		public SeriesDataBindingHelper(IEnumerable dataSource, string seriesSplitter, SeriesBindingCollection bindings,
		                               bool autoArgument, Type seriesValueType, SortingType sortingType)
			: this(dataSource, seriesSplitter, bindings, autoArgument, seriesValueType)
		{
			this.SortingType = sortingType;
		}

		/// <summary>
		/// To create new <see cref="SeriesDataBindingHelper"/> object.
		/// </summary>
		/// <param name="dataSource">Object that is a date source.</param>
		/// <param name="seriesSplitter">The string value that determine the property to split series.</param>
		/// <param name="bindings">Collection of <see cref="SeriesBinding"/> 
		/// for <see cref="SeriesValue"/> properties.</param>
		/// <param name="autoArgument">Indicate whether the <see cref="SeriesValue"/> argument 
		/// should be equal to the element number from data source.</param>
		/// <param name="seriesValueType">Class that is inherited from <see cref="SeriesValueBase"/>.</param>
		/// <param name="sortingType">The sorting type of point from data collection.</param>
		/// <param name="sort">The string value that represents an expression
		/// from data source linking the <see cref="SeriesValue"/> property.</param>
		public SeriesDataBindingHelper(IEnumerable dataSource, string seriesSplitter, SeriesBindingCollection bindings,
		                               bool autoArgument, Type seriesValueType, SortingType sortingType, string sort)
			: this(dataSource, seriesSplitter, bindings, autoArgument, seriesValueType, sortingType)
		{
			this.Sort = sort;
		}

		/// <summary>
		/// To create new <see cref="SeriesDataBindingHelper"/> object.
		/// </summary>
		/// <param name="dataSource">Object that is a date source.</param>
		/// <param name="seriesSplitter">The string value that determine the property to split series.</param>
		/// <param name="bindings"> Collection of <see cref="SeriesBinding"/> 
		/// for <see cref="SeriesValue"/> properties.</param>
		/// <param name="autoArgument">Indicate whether the <see cref="SeriesValue"/> argument 
		/// should be equal to the element number from data source.</param>
		/// <param name="seriesValueType">Class that is inherited from <see cref="SeriesValueBase"/>.</param>
		/// <param name="sortingType">The sorting type of point from data collection.</param>
		/// <param name="sort">The string value that represents an expression
		/// from data source linking the <see cref="SeriesValue"/> property.</param>
		/// <param name="dataMember">The string value that identifies the member of the data source
		/// that returns the collection to draw data points from.</param>
		public SeriesDataBindingHelper(IEnumerable dataSource, string seriesSplitter, SeriesBindingCollection bindings,
		                               bool autoArgument, Type seriesValueType, SortingType sortingType, string sort, 
		                               string dataMember)
			: this(dataSource, seriesSplitter, bindings, autoArgument, seriesValueType, sortingType, sort)
		{
			this.DataMember = dataMember;
		}


		/// <summary>
		/// To create new <see cref="SeriesDataBindingHelper"/> object.
		/// </summary>
		/// <param name="dataSource">Object that is a date source.</param>
		/// <param name="seriesSplitter">The string value that determine the property to split series.</param>
		/// <param name="bindings"> Collection of <see cref="SeriesBinding"/> 
		/// for <see cref="SeriesValue"/> properties.</param>
		/// <param name="autoArgument">Indicate whether the <see cref="SeriesValue"/> argument 
		/// should be equal to the element number from data source.</param>
		/// <param name="seriesValueType">Class that is inherited from <see cref="SeriesValueBase"/>.</param>
		/// <param name="sortingType">The sorting type of point from data collection.</param>
		/// <param name="sort">The string value that represents an expression
		/// from data source linking the <see cref="SeriesValue"/> property.</param>
		/// <param name="dataMember">The string value that identifies the member of the data source
		/// that returns the collection to draw data points from.</param>
		/// <param name="seriesSortingType">The sorting type of <see cref="SeriesValueCollection"/>
		/// (when using <see cref="GetSortNamedSeriesValueCollections"/> method)</param>
		public SeriesDataBindingHelper(IEnumerable dataSource, string seriesSplitter, SeriesBindingCollection bindings,
		                               bool autoArgument, Type seriesValueType, SortingType sortingType, string sort, 
		                               string dataMember, SortingType seriesSortingType)
			:this(dataSource, seriesSplitter, bindings, autoArgument, seriesValueType, sortingType, sort, dataMember)
		{
			this.SeriesSortingType = seriesSortingType;
		}
		#endregion

		#region Expression evaluating

		/// <summary>
		/// Resolves names used in binding, splitter and sort expressions against one row. "$value",
		/// in any letter case, yields the row itself.
		/// </summary>
		class ExpressionSite : GarteTo.Framework.Expressions.IExpressionSite
		{
			#region Constructors

			object element;
			PropertyDescriptorCollection properties;
			
			public ExpressionSite(object element, PropertyDescriptorCollection properties)
			{
				this.element = element;
				this.properties = properties;
			}
			#endregion

			#region ISite implementation

			public IFunction GetFunction(string name)
			{
				// No functions are provided to expressions.
				return null;
			}

			
			public object GetObject(string name)
			{
				if (name.ToLower() == "$value")
					return element;
				
				// A DataRow is read by column name. Any other row is read through the descriptors
				// passed in, which describe the list's item type rather than this element.
				System.Data.DataRow dataRow = element as System.Data.DataRow;
				if (dataRow != null)
				{
					object result;
					try
					{
						result = dataRow[name];
					}
					catch (System.ArgumentException) //if no column with this name
					{
						throw ChartExceptionBuilder.PropertyNotFound(name, element);
					}
					return result;
				}
				else
				{
					PropertyDescriptor pd = properties[name];
					if (pd == null)
						throw ChartExceptionBuilder.PropertyNotFound(name, element);
					return properties[name].GetValue(element);
				}
			}


			#endregion
		}

		#endregion
		#region Static

		/// <summary>
		/// Returns properties names that has a defined target interface.
		/// </summary>
		/// <param name="dataSource">A list of items from which to retrieve the property descriptors.</param>
		/// <param name="interfaceType">A target interface.</param>
		/// <returns>An array of string with properties names of list item.</returns>
		public static string[] GetPropertyNames(object dataSource, Type interfaceType)
		{
			ArrayList result = new ArrayList();
			
			PropertyDescriptorCollection properties = GetProperties(dataSource);
			if (properties != null)
			{
				foreach(PropertyDescriptor p in properties)
				{
					// A property qualifies when its type can be assigned to interfaceType, so
					// derived and implementing types count too.
					if (interfaceType.IsAssignableFrom(p.PropertyType))
						result.Add(PathItemToString(p.Name));
				}
			}

			return (result.ToArray(typeof(string)) as string[]);
		}

		/// <summary>
		/// Returns properties names of list item.
		/// </summary>
		/// <param name="dataSource">A list of items from which to retrieve the property descriptors.</param>
		/// <param name="dataMember">The string value that identifies the member of the data source
		/// that returns the collection to get properties from.</param>
		/// <returns>An array of string with properties names of list item.</returns>
		public static string[] GetPropertyNames(object dataSource, string dataMember)
		{
			//if empty use default
			if (dataMember == null || dataMember.Length == 0)
			{
				return GetPropertyNames(dataSource);
			}

			// The member is looked up on the first item when the source is a list, otherwise on
			// the source itself.
			object dataSampleElement = dataSource;
			if (dataSource is IEnumerable)
			{
				dataSampleElement = DataBindingUtilities.GetFirstItemByEnumerable(dataSource as IEnumerable);
			}

			PropertyDescriptorCollection properties = GetProperties(dataSampleElement);
			if (properties != null)
			{
				foreach(PropertyDescriptor p in properties)
				{
					// Names are compared in encoded form, so a member whose name contains '.' or a
					// quote must be given as $'...'.
					if (PathItemToString(p.Name) == dataMember)
					{
						// Returns the item properties of the member's value; a null value yields
						// an empty array.
						return GetPropertyNames(p.GetValue(dataSampleElement));
					}
				}
			}

			// A member that matches nothing gives an empty array rather than an error.
			return new string[0];
		}

		/// <summary>
		/// Returns properties names of list item.
		/// </summary>
		/// <param name="obj">A list of items from which to retrieve the property descriptors.</param>
		/// <returns>An array of string with properties names of list item.</returns>
		public static string[] GetPropertyNames(object obj)
		{
			string[] result = new string[]{};
			
			PropertyDescriptorCollection properties = GetProperties(obj);
			if (properties != null)
			{
				int count = properties.Count;
				result = new string[count];
				for(int i = 0; i < count; i++)
				{
					result[i] = PathItemToString(properties[i].Name);
				}
			}

			return result;
		}

		private static PropertyDescriptorCollection GetProperties(object dataSource)
		{
			if (dataSource != null)
				return DataBindingUtilities.GetListItemProperties(dataSource);
			return null;
		}

		/// <summary>
		/// Wraps a name that contains '.' or a single quote in $'...' and doubles its quotes, so it
		/// reads as one path item. Examples: a.b becomes $'a.b', O'k becomes $'O''k'.
		/// </summary>
		private static string PathItemToString(string value)
		{
			if ((!String.IsNullOrEmpty(value) && value.IndexOf('.') >= 0) || value.IndexOf('\'') >= 0)
			{
				value = String.Format("$'{0}'", value.Replace("'", "''"));
			}
			return value;
		}
		/// <summary>
		/// Reverses PathItemToString after trimming, so $'O''k' gives O'k. The last character is
		/// dropped as the closing quote. Text that does not start with $' is returned untrimmed and
		/// unchanged.
		/// </summary>
		private static string PreparePathItem(string value)
		{
			if (value == null)
				return null;
			string result = value, trimValue = value.Trim();
			if (trimValue.IndexOf("$'") == 0)
			{
				result = trimValue.Substring(2, trimValue.Length - 3).Replace("''", "'");
			}
			return result;
		}

		#endregion

		#region Privates
		
		private object GetObjectByExpression(object dataElement,
		                                     PropertyDescriptorCollection properties, Expression expression, Type resultType)
		{
			// A null result becomes the text "[Null]" when the target is object or string, so rows
			// with a null splitter share one series keyed "[Null]". For any other target type a
			// null throws.
			object result = expression.Evaluate(typeof(object), new ExpressionSite(dataElement, properties));
			if (result == null)
			{
				if (resultType == typeof(object) || resultType == typeof(string))
					return "[Null]";
				throw ExpressionExceptionBuilder.CanNotConvertNull(resultType);
			}
			return result;
			
		}

		Expression seriesSplitterExpression = null;
		private object GetSeriesSplitterValue(object dataElement, PropertyDescriptorCollection properties)
		{
			string defaultResult = DefaultSeriesName;
			if (SeriesSplitter == null || SeriesSplitter.Length == 0)
				return defaultResult;
			
			// Parsed once on first use and reused for every later row.
			if (seriesSplitterExpression == null)				
				seriesSplitterExpression = new Expression(seriesSplitter);
			
			object result = null;
			result = GetObjectByExpression(dataElement, properties, seriesSplitterExpression, typeof(object));
				
			return result;
		}

		/// <summary>
		/// Returns the series' table of values keyed by argument, adding an empty table the first
		/// time a series key appears.
		/// </summary>
		private Hashtable GetSeriesValueList(Hashtable hashtable, object key)
		{
			Hashtable result = null;
			if (hashtable.ContainsKey(key))
				result = (Hashtable)hashtable[key];
			else
			{
				result = new Hashtable();
				hashtable.Add(key, result);
			}
			return result;
		}

		private void AddSeriesValue(Hashtable list, SeriesValueBase seriesValue)
		{
			// Values in one series with an equal argument are merged. The later one is added into
			// the first through Sum and then dropped, so the first keeps its Sort object.
			// Hashtable equality applies, so a boxed 1 and a boxed 1.0 are different arguments.
			object argument = seriesValue.Argument;
			if (list.ContainsKey(argument))
			{
				(list[argument] as SeriesValueBase).Sum(seriesValue);
				return;
			}

			list.Add(argument, seriesValue);
		}

		private Hashtable CreateSeriesValueCollectionHashtable(Hashtable hashtable)
		{
			Hashtable result = new Hashtable();

			foreach(DictionaryEntry entry in hashtable)
			{
				Hashtable seriesValueList = entry.Value as Hashtable;
				SeriesValueCollection sviCurrent = new SeriesValueCollection();
				SeriesValueBase[] values = new SeriesValueBase[seriesValueList.Count];
				int i = 0;
				foreach(SeriesValueBase v in seriesValueList.Values)
				{
					values[i] = v;
					i++;
				}
				// Each series is sorted on its own. The comparer gets true only for Descending, so
				// Ascending and None both pass false.
				Array.Sort(values, new SeriesValueBaseComparer(this.SortingType == SortingType.Descending));
				sviCurrent.AddRange(values);

				result.Add(entry.Key, sviCurrent);
			}
			return result;
		}
		
		private object GetSortObject(object dataElement, PropertyDescriptorCollection dataProperties,
		                             Expression sortExpression, int index)
		{
			object result = null;
			// With no sorting the row index is the sort object, and the Sort expression is not
			// evaluated.
			if (SortingType == SortingType.None)
			{
				result = index;
			}
			else if (sortExpression != null)
			{
				result = GetObjectByExpression(dataElement, dataProperties, 
				                               sortExpression, typeof(object));
			}

			return result;
		}

		private void CreateSeriesValue(Hashtable hash, object dataElement,
		                               PropertyDescriptorCollection dataProperties,
		                               PropertyDescriptorCollection seriesProperties,
		                               Expression sortExpression,
		                               object seriesName, int index)
		{
			Hashtable seriesValuesList = GetSeriesValueList(hash, seriesName);
			object sortObject = GetSortObject(dataElement, dataProperties, sortExpression, index);
			// A fresh value is built for each row. Each matching binding is evaluated and cast to
			// its property's type, and a failed cast throws rather than leaving the property at
			// its default.
			SeriesValueBase result = (SeriesValueBase)Activator.CreateInstance(seriesValueType);
			foreach(SeriesBinding binding in Bindings)
			{
				PropertyDescriptor seriesProperty = seriesProperties[binding.SeriesValueName];
				if (seriesProperty != null)
				{
					object dataObject = GetObjectByExpression(dataElement, dataProperties,
					                                          binding.Expression, seriesProperty.PropertyType);
					
					object value = TypeUtilities.CastType(dataObject, seriesProperty.PropertyType);
					if (value == null)
						throw ChartExceptionBuilder.CannotConvertToGivenType(seriesProperty.PropertyType, dataObject); 
					seriesProperty.SetValue(result, value);
				}
			}
			// AutoArgument overwrites any Argument that a binding has set.
			if (autoArgument)
				result.Argument = index;
			
			result.Sort = sortObject;
			this.AddSeriesValue(seriesValuesList, result);
		}

		/// <summary>
		/// Orders series by key with a current-culture Comparer; the keys must be comparable with
		/// one another or Compare throws.
		/// </summary>
		private class NamedSeriesValueCollectionComparer : IComparer
		{
			#region IComparer Members
			private bool reverseSorting = false;
			private IComparer internalComparer = new Comparer(System.Globalization.CultureInfo.CurrentCulture);

			public NamedSeriesValueCollectionComparer(bool reverseSorting)
			{
				this.reverseSorting = reverseSorting;
			}
			public int Compare(object x, object y)
			{
				NamedSeriesValueCollection nx = x as NamedSeriesValueCollection;
				NamedSeriesValueCollection ny = y as NamedSeriesValueCollection;
				// Anything that is not a NamedSeriesValueCollection compares equal.
				if (nx == null || ny == null)
					return 0;
				
				int result = internalComparer.Compare(nx.Key, ny.Key);
				if (reverseSorting)
					result = -result;

				return result;
			}

			#endregion
		}
		
		#endregion
		#region Public interface
		/// <summary>
		/// Creates an array of <see cref="NamedSeriesValueCollection"/> 
		/// sorted according to <see cref="SeriesSortingType"/>.
		/// </summary>
		/// <returns>An array of <see cref="NamedSeriesValueCollection"/> filled in.</returns>
		public NamedSeriesValueCollection[] GetSortNamedSeriesValueCollections()
		{
			Hashtable hash = this.BindPoints();
			ArrayList list = new ArrayList();
			foreach(DictionaryEntry d in hash)
			{
				list.Add(new NamedSeriesValueCollection(d.Value as SeriesValueCollection, d.Key));
			}

			// Hashtable order is not defined, so with SeriesSortingType None the series come back
			// in no particular order.
			if (SeriesSortingType != SortingType.None)
				list.Sort(new NamedSeriesValueCollectionComparer(SeriesSortingType == SortingType.Descending));

			return (list.ToArray(typeof(NamedSeriesValueCollection)) as NamedSeriesValueCollection[]);
		}
		
		/// <summary>
		/// Creates a hash table with <b>key - series name</b> 
		/// and <b>value - <see cref="GarteTo.Charts.SeriesValueCollection"/></b>.
		/// </summary>
		/// <returns>A <see cref="System.Collections.Hashtable"/> filled in.</returns>
		public Hashtable BindPoints()
		{
			Hashtable result = new Hashtable();
			
			if (DataSource != null)
			{
				PropertyDescriptorCollection dataProperties = DataBindingUtilities.GetListItemProperties(dataSource);
				PropertyDescriptorCollection seriesProperties = TypeDescriptor.GetProperties(seriesValueType);
			
				// Top-level row numbers start at 1 and advance for every row, including in
				// DataMember mode, where the children are numbered by j.
				int i = 1;

				Expression sortExpression = null;
				if (Sort != null && Sort.Length > 0)
					sortExpression = new Expression(Sort);

				
				foreach(object dataElement in dataSource)
				{
					// The path is decoded again for every row, but the result is always the same.
					string dm = PreparePathItem(DataMember);
					if (dm != null && dm.Length > 0)
					{
						// The member is looked up in the source's item descriptors, and a row that
						// lacks it throws. A member value that is not enumerable adds no values.
						PropertyDescriptor pd = dataProperties[dm];
						if (pd == null)
							throw ChartExceptionBuilder.PropertyNotFound(dm, dataElement);
						
						object propertyValue = pd.GetValue(dataElement);
						IEnumerable propertyEnumerable = propertyValue as IEnumerable;
						if (propertyEnumerable != null)
						{
							PropertyDescriptorCollection subDataProperties = DataBindingUtilities.GetListItemProperties(propertyValue);

							int j = 0; //for AutoArgument
							foreach(object subDataElement in propertyEnumerable)
							{
								// Without a splitter each parent row is its own series key, unlike
								// the top-level case, which uses DefaultSeriesName. With a
								// splitter it is evaluated on the parent row, not the child.
								object seriesSpitterValue = null;
								if (SeriesSplitter == null || SeriesSplitter.Length == 0)
									seriesSpitterValue = dataElement;
								else
									seriesSpitterValue = GetSeriesSplitterValue(dataElement, dataProperties);

								// Child values and their sort objects are read through the child
								// list's descriptors.
								CreateSeriesValue(result, subDataElement, subDataProperties, seriesProperties,
								                  sortExpression, seriesSpitterValue, j++);
							}
						}
						
					}
					else
					{
						CreateSeriesValue(result, dataElement, dataProperties, seriesProperties,
						                  sortExpression, GetSeriesSplitterValue(dataElement, dataProperties),
						                  i);
					}
					i++;
				}
				
				// Replaces the table of argument-keyed tables with one sorted
				// SeriesValueCollection per series key.
				result = CreateSeriesValueCollectionHashtable(result);
				
			}

			return result;
		}
		
		#endregion
	}
}
