using System.ComponentModel;
using GarteTo.Framework.Serialization;

namespace GarteTo.Reporting.Data.Olap
{
	/// <summary>
	/// A field of the cube's layout: a dimension (row or column) or a fact (data). Expression is
	/// script code whose value the pivot table's CalculateFields handler stores under the
	/// expression's own text; the cube groups dimensions by it and aggregates facts with
	/// Aggregate. DisplayExpression, when set, gives the text shown for a dimension item.
	/// </summary>
	public class Field
	{
		private string caption = string.Empty;
		private string expression = string.Empty;
		private string displayExpression = string.Empty;
		private string totalLabel = string.Empty;
		private bool showPercent = false;
		private AggregateFunctionFactory aggregate = new AggregateFunctionFactory.Sum();

		[XSerializable]
		[DefaultValue("")]
		public string Caption
		{
			get { return caption; }
			set { caption = value; }
		}

		[XSerializable]
		[DefaultValue("")]
		public string Expression
		{
			get { return expression; }
			set { expression = value; }
		}

		[XSerializable]
		[DefaultValue("")]
		public string DisplayExpression
		{
			get { return displayExpression; }
			set { displayExpression = value; }
		}

		/// <summary>
		/// Text of the total items of the dimension level that follows this field ("Total" when
		/// empty).
		/// </summary>
		[XSerializable]
		[DefaultValue("")]
		public string TotalLabel
		{
			get { return totalLabel; }
			set { totalLabel = value; }
		}

		/// <summary>
		/// A fact shown as percent of its grand total.
		/// </summary>
		[XSerializable]
		[DefaultValue(false)]
		public bool ShowPercent
		{
			get { return showPercent; }
			set { showPercent = value; }
		}

		[XSerializable]
		public AggregateFunctionFactory Aggregate
		{
			get { return aggregate; }
			set { aggregate = value; }
		}

		public override string ToString()
		{
			return caption;
		}
	}
}
