using System;
using System.Data;
using System.Drawing.Design;
using GarteTo.Reporting.Components;
using GarteTo.Reporting.DOM;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Drawing.Design;
using GarteTo.Framework.Localization;
using GarteTo.Reporting.Data.Groupping;
using GarteTo.Reporting.Data.Olap;
using GarteTo.Reporting.Data;
using GarteTo.Reporting.DOM.Design;
using GarteTo.Framework.Utilities;
using GarteTo.Framework.Serialization;

namespace GarteTo.Reporting.DOM
{
    /// <summary>
    /// Represent a storage of expressions that will be calculated
    /// in the time of preview or export opoeration and provide aggregate
    /// information of the DataBand
    /// </summary>
    public class DataBandTotal : IAggregateDescription, System.ICloneable
	{
		/// <summary>
		/// Provides a name of the DataBandTotal
		/// </summary>
		[XSerializable]
        [System.ComponentModel.DefaultValue("")]
        [LocalizableDescription("Reporting.Descriptions", "DataBandTotal.Name", "Name is total")]
		public string Name
		{
			get {return name;}
			set {name = value;}
		}

        /// <summary>
        /// Provides an expression for the DataBandTotal
        /// </summary>
        [XSerializable]
        [System.ComponentModel.DefaultValue("")]
		[System.ComponentModel.Editor(typeof(GarteTo.Reporting.DOM.Design.ScriptEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [LocalizableDescription("Reporting.Descriptions", "DataBandTotal.Expression", "Defines expression for an aggregate")]
		public string Expression
		{
			get {return expression;}
			set {expression = value;}
		}

        /// <summary>
        /// Provides a function for the DataBandTotal
        /// </summary>
		[XSerializable]
		[LocalizableDescription("Reporting.Descriptions", "Aggregate.Function", "Determines the aggregate expression.")]
        public AggregateFunctionFactory AggregateFunction
		{
			get {return aggregateFunction;}
			set {aggregateFunction = value;}
		}

		/// <summary>
		/// Provides the DataBandTotal value
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public object Value
		{
			get {return this.value;}
			set{this.value = value;}
		}

		/// <summary>
		/// Calculates the <see cref = "Value"/> of the DataBandTotal
		/// </summary>
		/// <param name="record">Represents the current record</param>
		/// <returns>Returns the <see cref = "Value"/></returns>
        public double Calculate(object record)
        {
            // Converts the stored Value to double. If the conversion gives null, it throws with
            // the localized message followed by the total's Name.
            object result = TypeUtilities.CastType(Value, typeof(double));
            if (result == null)
            {
                string mess = Language.CurrentLanguage.GetString("Reporting.Exception", "Can'tCastAggregatedValue ", "Can't cast the aggregated type to the double type ");
                throw new Exception(mess + Name);
            }
            return (double)result;
        }

        /// <summary>
        /// The interface exposes the same factory as AggregateFunction, but only for reading.
        /// </summary>
        AggregateFunctionFactory IAggregateDescription.Function
		{
			get {return aggregateFunction;}
		}

		/// <summary>
		/// Copies field by field, so the clone and the original share the same aggregate function
		/// object and the same Value object rather than duplicates.
		/// </summary>
		public object Clone() 
		{
			DataBandTotal result = new DataBandTotal();

			result.aggregateFunction = this.aggregateFunction;
			result.expression = this.expression;
			result.name = this.name;
			result.value = this.value;

			return result;
		}

        /// <summary>
        /// Returns name of the DataBandTotal object
        /// </summary>
        public override string ToString()
        {
            // An unnamed total therefore shows as an empty string.
            return Name;
        }

        /// <summary>
        /// Empty strings match the DefaultValue("") attributes on Name and Expression.
        /// </summary>
        private string name = string.Empty;
        private string expression = string.Empty;
        /// <summary>
        /// New totals sum by default.
        /// </summary>
        private AggregateFunctionFactory aggregateFunction = new AggregateFunctionFactory.Sum();
        /// <summary>
        /// Value starts as a boxed int, not a double, and goes through TypeUtilities.CastType in
        /// Calculate.
        /// </summary>
        private object value = 0;
    }
}
