/*
 * Records snapshots of a report aggregate's current value and computes sum, count, average,
 * maximum and minimum over them. AddInstance appends a record holding the render engine's page
 * number, the current Value and the current Value of each group. Sum, Count, Avg, Max and Min
 * filter the records by page and by group values, convert each value to the type chosen by
 * DataType, and return a boxed result. Value must be set before each AddInstance call, because it
 * is read at that moment. ClearRecords empties the stored records.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.Drawing.Design;
using GarteTo.Framework.Serialization;
using GarteTo.Reporting.DOM.Design;
using GarteTo.Framework.Localization;
using GarteTo.Framework.Utilities;
using GarteTo.Reporting.Rendering;
using System.Collections;

namespace GarteTo.Reporting.DOM {
	/// <summary>
	/// Represents a report aggregate.
	/// </summary>
	/// <remarks>
	/// Aggregate alows user to compute different variables on a report: total sum,
	/// average values and so on. An aggregate may be calculated inside a group or
	/// on the whole report.
	/// </remarks>
	public class Aggregate :ICloneable {	
		private bool running;
		[XSerializable]
		[LocalizableDescription("Reporting.Descriptions", "Aggregate.Running", "Indicates whether the agrregate should be calculated on second pass.")]
		[DefaultValue(false)]
		public bool Running {
			get { return running; }
			set { running = value; }
		}
		
		/// <summary>
		/// Selects which of the three accumulators the computing methods use and the boxed type
		/// they return (int, double or decimal).
		/// </summary>
		private AggregateDataType dataType = AggregateDataType.Double;
		
		[DefaultValue(AggregateDataType.Double)]
		[LocalizableDescription("Reporting.Descriptions", "Aggregate.DataType", "The type of the result data")]
		[XSerializable]
		public AggregateDataType DataType
		{
			get { return dataType; }
			set { dataType = value; }
		}

		private string name = string.Empty;

		[XSerializable]
		[LocalizableDescription("Reporting.Descriptions", "Aggregate.Name", "The name of the aggregate.")]
		[DefaultValue("")]
		public string Name
		{
			get { return name; }
			set { name = value; }
		}


		private string expression = string.Empty;

		[DefaultValue("")]
		[Editor(typeof(ScriptEditor),typeof(UITypeEditor))]
		[LocalizableDescription("Reporting.Descriptions", "Aggregate.Expression", "Determines the aggregate expression.")]
		[XSerializable]
		public string Expression
		{
			get { return expression; }
			set { expression = value; }
		}

		/// <summary>
		/// AddInstance snapshots each group's Value in collection order, so position i here lines
		/// up with position i of the groups argument passed to the computing methods.
		/// </summary>
		private AggregateGroupCollection groups = new AggregateGroupCollection();

		[LocalizableDescription("Reporting.Descriptions", "Aggregate.Groups", "The groups of the aggregates.")]
		[XSerializable]
		public AggregateGroupCollection Groups
		{
			get { return groups; }
		}

		/// <summary>
		/// This is the value the next AddInstance call records; it is read then, not when the
		/// aggregate is computed.
		/// </summary>
		private object value;

		[Browsable(false)]
		public object Value {
			get{ return this.value; }
			set{ this.value = value; }
		}
			
		public void ClearRecords() {
			records.Clear();
		}
		/// <summary>
		/// Groups stays null when the aggregate has no groups, so GroupsEquals treats such a record
		/// as matching any group filter.
		/// </summary>
		private class AggregateRecord
		{
			public int PageNumber;
			public object Value;
			public object[] Groups;
		}

		private ArrayList records = new ArrayList();
		
		/// <summary>
		/// Null on either side counts as a match, and only the first Math.Min(length) entries are
		/// compared, so a filter ("A") matches records grouped ("A","X") and ("A","Y") and gives an
		/// outer-group total; an empty params array also matches everything.
		/// </summary>
		private bool GroupsEquals(object[] groups1, object[] groups2) 
		{
			if(groups1 == null || groups2 == null) {
				return true;
			}
			int minLen = Math.Min(groups1.Length, groups2.Length);
			for(int i = 0; i < minLen; i++) {
				if(!Object.Equals(groups1[i], groups2[i])) {
					return false;
				}
			}
			return true;
		}
		/// <summary>
		/// Stores the current Value under engine.PageNumber together with the groups' current
		/// values, leaving rec.Groups null when there are no groups.
		/// </summary>
		internal void AddInstance(RenderEngine engine)
		{
			AggregateRecord rec = new AggregateRecord();
			rec.PageNumber = engine.PageNumber;
			rec.Value = this.Value;
			if(Groups.Count != 0) {
				rec.Groups = new object[Groups.Count];
				for (int i = 0; i < Groups.Count; i++) {
					rec.Groups[i] = Groups[i].Value;
				}
			}
			records.Add(rec);
		}
		
		/// <summary>
		/// A page of -1 includes every page; otherwise only records from that page count. Each
		/// value passes through TypeUtilities.CastType before it is unboxed, so stored values of
		/// other types are converted first.
		/// </summary>
		internal  object Sum(int page, params object[] groups)
		{
			int intSum = 0;
			double doubleSum = 0;
			decimal decimalSum = 0;
			foreach(AggregateRecord rec in records) {
				if(page == -1 || rec.PageNumber == page) {
					if(GroupsEquals(groups, rec.Groups)) {
						switch (DataType) {
						case AggregateDataType.Integer:
							intSum += (int) TypeUtilities.CastType(rec.Value, typeof(int));
							break;
						case AggregateDataType.Double:
							doubleSum += (double) TypeUtilities.CastType(rec.Value, typeof(double));
							break;
						case AggregateDataType.Decimal:
							decimalSum += (decimal) TypeUtilities.CastType(rec.Value, typeof(decimal));
							break;
						}
					}
				}
			}
			// If DataType matches none of the three cases, the method falls back to an int 0.
			switch (DataType) {
			case AggregateDataType.Integer:
				return intSum;
			case AggregateDataType.Double:
				return doubleSum;
			case AggregateDataType.Decimal:
				return decimalSum;
			}
			return 0;

		}
		/// <summary>
		/// Uses the same page and group filter as Sum but ignores DataType and the stored values.
		/// </summary>
		internal int Count(int page, params object[] groups)
		{
			int count = 0;
			foreach(AggregateRecord rec in records) {
				if(page == -1 || rec.PageNumber == page) {
					if(GroupsEquals(groups, rec.Groups)) {
						count++;
					}
				}
			}
			return count;
		}
		internal object Avg(int page, params object[] groups)
		{
			int intSum = 0;
			double doubleSum = 0;
			decimal decimalSum = 0;
			int count = 0;
			foreach(AggregateRecord rec in records) {
				if(page == -1 || rec.PageNumber == page) {
					if(GroupsEquals(groups, rec.Groups)) {
						count++;
						switch (DataType) {
						case AggregateDataType.Integer:
							intSum += (int) TypeUtilities.CastType(rec.Value, typeof(int));
							break;
						case AggregateDataType.Double:
							doubleSum += (double) TypeUtilities.CastType(rec.Value, typeof(double));
							break;
						case AggregateDataType.Decimal:
							decimalSum += (decimal) TypeUtilities.CastType(rec.Value, typeof(decimal));
							break;
						}
					}
				}
			}
			// With no matching records the method returns a localized "Infinity" string instead of
			// a number, so callers can receive a string.
			if(count == 0) {
				return Language.CurrentLanguage.GetString("Reporting.CommonStrings", "Infinity", "Infinity");
			}
			switch (DataType) {
			case AggregateDataType.Integer:
				// This is integer division, which truncates: the values 3 and 4 give 7/2 = 3.
				return intSum/count;
			case AggregateDataType.Double:
				return doubleSum/count;
			case AggregateDataType.Decimal:
				return decimalSum/count;
			}
			return 0;
		}
		internal object Max(int page, params object[] groups)
		{
			// Accumulators start at each type's minimum, so with no matching records that minimum
			// is returned, for example int.MinValue for Integer.
			int intSum = int.MinValue;
			double doubleSum = double.MinValue;
			decimal decimalSum = Decimal.MinValue;
			foreach(AggregateRecord rec in records) {
				if(page == -1 || rec.PageNumber == page) {
					if(GroupsEquals(groups, rec.Groups)) {
						switch (DataType) {
						case AggregateDataType.Integer:
							intSum = Math.Max(intSum, (int) TypeUtilities.CastType(rec.Value, typeof(int)));
							break;
						case AggregateDataType.Double:
							doubleSum = Math.Max(doubleSum, (double) TypeUtilities.CastType(rec.Value, typeof(double)));
							break;
						case AggregateDataType.Decimal:
							decimalSum = Math.Max(decimalSum, (decimal) TypeUtilities.CastType(rec.Value, typeof(decimal)));
							break;
						}
					}
				}
			}
			switch (DataType) {
			case AggregateDataType.Integer:
				return intSum;
			case AggregateDataType.Double:
				return doubleSum;
			case AggregateDataType.Decimal:
				return decimalSum;
			}
			return 0;
		}
		internal  object Min(int page, params object[] groups)
		{
			// Accumulators start at each type's maximum, so with no matching records that maximum
			// is returned, for example decimal.MaxValue for Decimal.
			int intSum = int.MaxValue;
			double doubleSum = double.MaxValue;
			decimal decimalSum = Decimal.MaxValue;
			foreach(AggregateRecord rec in records) {
				if(page == -1 || rec.PageNumber == page ) {
					if(GroupsEquals(groups, rec.Groups)) {
						switch (DataType) {
						case AggregateDataType.Integer:
							intSum = Math.Min(intSum, (int) TypeUtilities.CastType(rec.Value, typeof(int)));
							break;
						case AggregateDataType.Double:
							doubleSum = Math.Min(doubleSum, (double) TypeUtilities.CastType(rec.Value, typeof(double)));
							break;
						case AggregateDataType.Decimal:
							decimalSum = Math.Min(decimalSum, (decimal) TypeUtilities.CastType(rec.Value, typeof(decimal)));
							break;
						}
					}
				}
			}
			switch (DataType) {
			case AggregateDataType.Integer:
				return intSum;
			case AggregateDataType.Double:
				return doubleSum;
			case AggregateDataType.Decimal:
				return decimalSum;
			}
			return 0;
		}
		
		/// <summary>
		/// Copies the settings and deep-clones each group, but neither Value nor the recorded
		/// snapshots are copied, so the clone starts with no records.
		/// </summary>
		public object Clone()
		{
			Aggregate newAggregate = new Aggregate();
			newAggregate.dataType = dataType;
			newAggregate.expression = expression;
			foreach (AggregateGroup group in groups)
				newAggregate.groups.Add((AggregateGroup)group.Clone());
			newAggregate.name = name;
			newAggregate.running = running;
			return newAggregate;
		}

		public override string ToString()
		{
			return Name;
		}
	}
}
