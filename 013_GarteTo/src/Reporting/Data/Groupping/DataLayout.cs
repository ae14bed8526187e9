using System;
using System.Collections;
using System.Collections.Generic;
using GarteTo.Reporting.Data.Olap;

namespace GarteTo.Reporting.Data.Groupping
{
	/// <summary>
	/// How groups of one level are ordered. KeepOriginal keeps them in the order they were first
	/// met, as Natural does.
	/// </summary>
	public enum GroupOrder
	{
		Natural,
		KeepOriginal = Natural,
		Ascending,
		Descending
	}

	public enum SortOrder
	{
		Ascending,
		Descending
	}

	/// <summary>
	/// Describes how the elements of a data source are grouped, sorted and totalled.
	/// </summary>
	public interface IDataLayout
	{
		bool PassBy(object element);
		IList<ISortDescription> Sorting { get; }
		IList<IGroupDescription> Groups { get; }
		IList<IAggregateDescription> Aggregates { get; }
	}

	public interface IGroupDescription
	{
		GroupOrder Order { get; }
		object CalculateGroup(object element);
		object CalculateSort(object element);
	}

	public interface ISortDescription
	{
		SortOrder Order { get; }
		object Calculate(object obj);
	}

	public interface IAggregateDescription
	{
		AggregateFunctionFactory Function { get; }
		double Calculate(object record);
	}

	/// <summary>
	/// One element of the last grouping level with the sort keys computed when it was added.
	/// </summary>
	public class Element
	{
		private object value;
		private object[] sortMarkers;

		public Element(object value, object[] sortMarkers)
		{
			this.value = value;
			this.sortMarkers = sortMarkers;
		}

		public object Value
		{
			get { return value; }
		}

		public object[] SortMarkers
		{
			get { return sortMarkers; }
		}
	}

	/// <summary>
	/// A grouping level whose children are the elements themselves.
	/// </summary>
	sealed class ElementsGroup : Group
	{
		private List<Element> elements = new List<Element>();

		public ElementsGroup(object name, object sort, object firstRecord)
			: base(name, sort, firstRecord)
		{
		}

		public override IList Items
		{
			get { return elements; }
		}

		public override void AddElement(object element, IDataLayout layout, int level)
		{
			object[] markers = new object[layout.Sorting.Count];
			for (int i = 0; i < markers.Length; i++)
				markers[i] = layout.Sorting[i].Calculate(element);
			elements.Add(new Element(element, markers));
			ProcessAggregates(element, layout);
		}

		public override void SortElements(Comparison<Element> comparison, bool sortElements)
		{
			// List.Sort is not stable, so equal keys keep their order through the index.
			if (!sortElements)
				return;
			List<KeyValuePair<int, Element>> indexed = new List<KeyValuePair<int, Element>>();
			for (int i = 0; i < elements.Count; i++)
				indexed.Add(new KeyValuePair<int, Element>(i, elements[i]));
			indexed.Sort(delegate(KeyValuePair<int, Element> a, KeyValuePair<int, Element> b)
			{
				int result = comparison(a.Value, b.Value);
				return result != 0 ? result : a.Key.CompareTo(b.Key);
			});
			for (int i = 0; i < elements.Count; i++)
				elements[i] = indexed[i].Value;
		}
	}
}
