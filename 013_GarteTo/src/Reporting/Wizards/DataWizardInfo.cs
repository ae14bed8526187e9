namespace GarteTo.Reporting.Wizards
{
	using System.ComponentModel;
	using GarteTo.Framework.Serialization;

	/// <summary>
	/// How the standard wizard lays out the fields of a data section: as columns of a list or
	/// as a card of title/value rows per record.
	/// </summary>
	public enum DataLayoutType
	{
		List,
		Card
	}

	/// <summary>
	/// The total the standard wizard puts under a field's column.
	/// </summary>
	public enum WizardAggregateType
	{
		None,
		Sum,
		Count,
		Avg,
		Min,
		Max,
		Median,
		Variance,
		EstimateOfVariance,
		StandardDeviation,
		EstimateOfStandardDeviation,
		Skewness,
		Kurtosis
	}

	/// <summary>
	/// One field of a data section: its data member, column title, width and total.
	/// </summary>
	public class FieldWizardInfo
	{
		private string dataMember = string.Empty;
		private string title = string.Empty;
		private double width;
		private WizardAggregateType aggregateType = WizardAggregateType.None;

		[XSerializable]
		[DefaultValue("")]
		public string DataMember
		{
			get { return dataMember; }
			set { dataMember = value; }
		}

		[XSerializable]
		[DefaultValue("")]
		public string Title
		{
			get { return title; }
			set { title = value; }
		}

		[XSerializable]
		public double Width
		{
			get { return width; }
			set { width = value; }
		}

		[XSerializable]
		[DefaultValue(WizardAggregateType.None)]
		public WizardAggregateType AggregateType
		{
			get { return aggregateType; }
			set { aggregateType = value; }
		}
	}

	/// <summary>
	/// One data section of the standard wizard: a data source with its fields, groups, layout and
	/// the sections nested in it (a data band each).
	/// </summary>
	public class DataWizardInfo
	{
		private string dataSource = string.Empty;
		private DataLayoutType layoutType = DataLayoutType.List;
		private FieldWizardInfoCollection fields = new FieldWizardInfoCollection();
		private GroupWizardInfoCollection groups = new GroupWizardInfoCollection();
		private DataWizardInfoCollection nestedSections = new DataWizardInfoCollection();

		[XSerializable]
		[DefaultValue("")]
		public string DataSource
		{
			get { return dataSource; }
			set { dataSource = value; }
		}

		[XSerializable]
		[DefaultValue(DataLayoutType.List)]
		public DataLayoutType LayoutType
		{
			get { return layoutType; }
			set { layoutType = value; }
		}

		[XSerializable]
		public FieldWizardInfoCollection Fields
		{
			get { return fields; }
		}

		[XSerializable]
		public GroupWizardInfoCollection Groups
		{
			get { return groups; }
		}

		[XSerializable]
		public DataWizardInfoCollection NestedSections
		{
			get { return nestedSections; }
		}
	}
}
