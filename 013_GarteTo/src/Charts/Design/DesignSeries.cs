/*
 * Holds an editable snapshot of a Series's data-binding settings. The constructor copies the
 * source, member, sort, splitter, view, bindings, sorting types and values from the series. The
 * string properties show an empty value as NoneString and turn that text or null back into empty.
 * When the source name changes, the member is cleared, and when the member changes, sort and
 * splitter are cleared. The Get methods return the raw stored strings, which are empty instead of
 * "[None]" when unset.
 */
using System;
using System.Windows.Forms;

using GarteTo.Instrumentation.Model;
using GarteTo.Charts.Design;
using GarteTo.Framework.Utilities;
using GarteTo.Framework.Model;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Localization;
using GarteTo.Framework.Expressions;
using GarteTo.Framework.Expressions.Design;

namespace GarteTo.Charts.Design
{
	internal class DesignSeries
	{
		#region Private variables
		private string dataSourceName = string.Empty;
		private string dataMember = string.Empty;
		private string sort = string.Empty;
		private string splitter = string.Empty;
		private object dataSource;
		private SeriesBindingCollection bindings = new SeriesBindingCollection();
		private SeriesView view;
		private SortingType sortingType = SortingType.None;
		private SortingType seriesSortingType = SortingType.None;
		private SeriesValueCollection values = new SeriesValueCollection();
		/// <summary>
		/// Display text for an unset field; every string property returns it when its stored value
		/// is empty and treats it as a request to clear.
		/// </summary>
		private static string noneString = "[None]";
		private static string expressionString = "Expression...";
		#endregion

		#region Properties
		public static string NoneString
		{
			get
			{
				return noneString;
			}
		}

		public static string ExpressionString
		{
			get
			{
				return expressionString;
			}
		}

		public object DataSource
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
				}
			}
		}

		public string DataSourceName
		{
			get
			{
				if (dataSourceName == null || dataSourceName.Length == 0)
				{
					return noneString;
				}
				return dataSourceName;
			}
			set
			{
				if (dataSourceName != value)
				{
					// Null or "[None]" stores empty. For example, setting "[None]" stores "" and
					// the getter then reports "[None]" again.
					if (value == null || value == NoneString )
					{
						dataSourceName = string.Empty;
					}
					else
					{
						dataSourceName = value;
					}
					// A member chosen for the old source does not belong to the new one. Clearing
					// it through the DataMember setter also resets sort and splitter.
					DataMember = string.Empty;
				}
			}
		}

		public string DataMember
		{
			get
			{
				if (dataMember == null || dataMember.Length == 0)
				{
					return NoneString;
				}
				return dataMember;
			}
			set
			{
				if (dataMember != value)
				{
					if (value == null || value == NoneString)
					{
						dataMember = string.Empty;
					}
					else
					{
						dataMember = value;
					}
					// Sort and splitter refer to the old member, so both are reset whenever the
					// member changes.
					Sort = string.Empty;
					Splitter = string.Empty;
				}
			}
		}

		public string Sort
		{
			get
			{
				if (sort == null || sort == string.Empty)
				{
					return NoneString;
				}
				return sort;
			}
			set
			{
				// Unlike the source and member setters, there is no equality check here and
				// nothing that depends on this value to reset.
				if (value == null || value == NoneString)
				{
					sort = string.Empty;
					return;
				}
				sort = value;
			}
		}

		public string Splitter
		{
			get
			{
				if (splitter == null || splitter == string.Empty)
				{
					return NoneString;
				}
				return splitter;
			}
			set
			{
				if (value == null || value == NoneString)
				{
					splitter = string.Empty;
					return;
				}
				splitter = value;
			}
		}

		public SeriesBindingCollection Bindings
		{
			get
			{
				return bindings;
			}
		}

		public SeriesView View
		{
			get
			{
				return view;
			}
			set
			{
				view = value;
			}
		}

		public SortingType SortingType
		{
			get
			{
				return sortingType;
			}
			set
			{
				sortingType = value;
			}
		}

		public SortingType SeriesSortingType
		{
			get
			{
				return seriesSortingType;
			}
			set
			{
				seriesSortingType = value;
			}
		}

		public SeriesValueCollection Values
		{
			get
			{
				return values;
			}
		}
		#endregion

		#region Constructors
		public DesignSeries(Series series)
		{
			// Order matters because each setter clears the fields after it. Source comes first,
			// then member, then sort and splitter; any other order would wipe the later values.
			this.DataSourceName = series.DataSource;
			this.DataSource = series.GetDataSource();
			this.DataMember = series.DataMember;
			this.Sort = series.Sort;
			this.Splitter = series.SeriesSplitter;
			this.View = series.View;
			foreach (SeriesBinding binding in series.Bindings)
			{
				// The series's binding objects are added as they are, while the values below are
				// added through Clone().
				this.Bindings.Add(binding);
			}
			this.SortingType = series.SortingType;
			this.SeriesSortingType = series.SeriesSortingType;

			// i holds the value count and j walks the indices 0 to i - 1.
			for (int i = series.Values.Count, j = 0; j < i; j++)
			{
				this.values.Add(series.Values[j].Clone());
			}
		}
		#endregion

		#region Public functions
		/// <summary>
		/// Returns the stored text, which is empty rather than NoneString when unset, unlike the
		/// DataSourceName property.
		/// </summary>
		public string GetDataSourceName()
		{
			return dataSourceName;
		}

		public string GetDataMember()
		{
			return dataMember;
		}

		public string GetSort()
		{
			return sort;
		}

		public string GetSplitter()
		{
			return splitter;
		}
		#endregion
	}
}
