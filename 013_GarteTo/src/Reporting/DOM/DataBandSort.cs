namespace GarteTo.Reporting.DOM
{
  using System;
  using System.ComponentModel;

  using GarteTo.Framework;
  using GarteTo.Framework.Drawing.Design;
  using GarteTo.Framework.Serialization;
  using GarteTo.Framework.Localization;
  using GarteTo.Reporting.DOM.Design;
  using GarteTo.Reporting.Data.Groupping;

  /// <summary>
  /// Represents a way of inter-band data sortings
  /// </summary>
  public class DataBandSort : ISortDescription, ICloneable
  {
    /// <summary>
    /// An object which the <see cref="DataBand"/> (or <see cref="DataSort"/>) sorts by
    /// if there are no <see cref="DataBandSort"/> or <see cref="DataBand"/>
    /// </summary>
    [LocalizableDescription("Reporting.Descriptions", "DataBandSort.SortExpression", "Defines an object by which the sorting is performed")]
    [DefaultValue("")]
    [XSerializable()]
    [Editor(typeof(ScriptEditor), typeof(System.Drawing.Design.UITypeEditor))]
    public string Expression
    {
      get
      {
        return this.expression;
      }
      set
      {
        this.expression = value;
      }
    }

    private string expression = String.Empty;
    
    /// <summary>
    /// Value is neither browsable nor marked XSerializable, so it is not saved with Expression and
    /// Order.
    /// </summary>
    private object value = null;
    /// <summary>
    /// Gets or sets a value used in case if there's no Expression.
    /// </summary>
    [Browsable(false)]
    public object Value
    {
      get
      {
        return this.value;
      }
      set
      {
        this.value = value;
      }
    }


    private SortOrder order = SortOrder.Ascending;
    /// <summary>
    /// Indicates the sort order
    /// </summary>
    [XSerializable()]
    [DefaultValue(SortOrder.Ascending)]
    [LocalizableDescription("Reporting.Descriptions", "DataBandSort.Order", "Indicates the sort order")]
    public SortOrder Order
    {
      get
      {
        return this.order;
      }
      set
      {
        this.order = value;
      }
    }

    #region ISortDescription Members

    /// <summary>
    /// Calculates the result of sort using the Value parameter.
    /// </summary>
    public object Calculate(object obj)
    {
      // The argument and Expression are both ignored, so every row sorts by the same stored Value.
      return this.value;
    }

    #endregion

		#region ICloneable Members

		public object Clone()
		{
			// Value is copied by reference, so the clone and the original share the same object.
			DataBandSort clone = new DataBandSort();

			clone.Expression = this.Expression;
			clone.Order = this.Order;
			clone.Value = this.Value;

			return clone;
		}

		#endregion

    /// <summary>
    /// Generate the textual description of the object instance.
    /// </summary>
  	public override string ToString()
  	{
  		// The text is the expression: empty by default, or null if Expression was set to null.
  		return this.expression;
  	}

  }
}
