using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

using GarteTo.Framework;
using GarteTo.Framework.Localization;
using GarteTo.Framework.Serialization;

namespace GarteTo.Charts {
	/// <summary>
	/// Used to define the argument and the value for all points of a <see cref="T:GarteTo.Charts.Series" /> object in a series view.
	/// </summary>
    /// <remarks>
    /// <para>
    /// This class is an abstract base class for all series values. The properties of a value
    /// of all series values are determined in the inheritors of the <see cref="T:GarteTo.Charts.SeriesValueBase" />
    /// class, such as <see cref="T:GarteTo.Charts.SeriesValue" /> and <see cref="T:GarteTo.Charts.FinancialSeriesValue" />.
    /// </para>
    /// </remarks>
    [ComVisible(true)]
	public abstract class SeriesValueBase {
        /// <summary>
        /// The argument is kept as an object, so it may be a string, a number or any other value.
        /// </summary>
        object argument;
        object userData;
        /// <summary>
        /// Sort is hidden from the property grid and is only stored here.
        /// </summary>
        object sort;

		/// <summary>
		/// Determines a feature of a given series value - an argument or a value in a series view object.
		/// </summary>
        [LocalizableDescription("Charts.Description", "SeriesValueBase.Argument", "Determines argument value for series point.")]
        [Category("Data")]
        [TypeConverter(typeof(GarteTo.Charts.Design.ObjectSeriesValueBasePropertyConverter))]
        [XSerializerAttribute(typeof(UnknownTypeSerializer))]
        [DefaultValue(null)]
        [XSerializable]
        public object Argument {
            get {return argument;}
            set {
                argument = value;
            }
        }

        /// <summary>
        ///   <para>Determines an additional information that can be assigned to a given series value.</para>
        /// </summary>
        /// <value>
        ///   <para>Type: <see cref="T:System.Object" /></para>
        ///   <para>Default value: Nothing</para>
        ///   <para>An additional information that can be assigned to a given series
        ///   value.</para>
        /// </value>
        [LocalizableDescription("Charts.Description", "SeriesValueBase.UserData", "Determines additional value for series point.")]
        [Category("Data")]
        [TypeConverter(typeof(GarteTo.Charts.Design.ObjectSeriesValueBasePropertyConverter))]
        [XSerializerAttribute(typeof(UnknownTypeSerializer))]
        [DefaultValue(null)]
        [XSerializable]
        public object UserData {
            get {return userData;}
            set {
                userData = value;
            }
        }

        /// <summary>
        /// A parameter to determine the field to sort by or the expression to
        /// calculate the value to sort by for a given series value.
        /// </summary>
        [LocalizableDescription("Charts.Description", "SeriesValueBase.Sort", "Determines an expression for calculation of values by which the data will be sorted.")]
        [Browsable(false)]
        public object Sort {
            get {return sort;}
            set {
                sort = value;
            }
        }
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="argument">
        /// Argument value for the new instance of series value.
        /// </param>
        protected SeriesValueBase(double argument) : this(argument.ToString()) {}

        /// <summary>
        /// Constructor.
        /// </summary>
        protected SeriesValueBase() : this("0") {}

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="argument">
        /// Argument for a new instance of series value.
        /// </param>
        protected SeriesValueBase(object argument){
            // Every constructor ends here. The double overload passes argument.ToString(), which
            // uses the current culture, so 2.5 may become "2,5". The parameterless one passes "0".
            // Argument is therefore a string unless an object is passed or it is set later.
            this.argument = argument;
        }
        /// <summary>
        /// Gets an object to use for representing in a chart.
        /// </summary>
        /// <returns>
        /// An object to use for representing in a chart.
        /// </returns>
        public virtual object GetRepresentationObject() {
            // The base class is represented by its argument. SeriesValue overrides this to return
            // Value.
            return Argument;
        }
        /// <summary>
        /// Returns a string representation of the series value.
        /// </summary>
        /// <returns>
        /// A SeriesValueBase representation as a string.
        /// </returns>
        public override string ToString() {
            // A null argument falls back to object.ToString, which gives the type name.
            if(Argument != null) {
                return Argument.ToString();
            }
            return base.ToString();
        }
        /// <summary>
        /// <para>Gets the bounds, i.e. the range which can contain the value of the current series value.</para>
        /// </summary>
        /// <returns>
        /// <para>A bounds range which contains the value of the current series value.</para>
        /// </returns>
        public abstract Bounds GetValueBounds();
        /// <summary>
        /// <para>Sums the current series value with another one.</para>
        /// </summary>
        /// <param name="seriesValue">
        /// <para>A series value object which must be summarized with the current one.</para>
        /// </param>
        public abstract void Sum(SeriesValueBase seriesValue);
        /// <summary>
        /// <para>Makes a copy of a current series value.</para>
        /// </summary>
        /// <returns>
        /// <para>A copy of a current series value.</para>
        /// </returns>
        public abstract SeriesValueBase Clone();
	}

	/// <summary>
	/// Defines Series points shown in case of using the Series View. This class inherits the SeriesValueBase.
	/// </summary>
    /// <remarks>
    /// This class is inherited from the <see cref="T:GarteTo.Charts.SeriesValueBase" />. This class inherits the
    /// <see cref="P:GarteTo.Charts.SeriesValueBase.Argument" /> and <see cref="P:GarteTo.Charts.SeriesValueBase.UserData" /> properties. The <see cref="P:GarteTo.Charts.SeriesValue.Value" />
    /// property has been added to define the <i>value</i> for all points of a <see cref="T:GarteTo.Charts.Series" />
    /// object in a series view object.
    /// </remarks>
    [ComVisible(true)]
	public class SeriesValue : SeriesValueBase {
        /// <summary>
        /// Contains a value for every argument.
        /// </summary>
		private double value;

        /// <summary>
        /// Determines a feature of a given series value - an argument or a value in the
        /// series view.
        /// </summary>
        /// <remarks>
        /// The Argument property (inherited from <see cref="T:GarteTo.Charts.SeriesValueBase" />) defines an argument,
        /// wherein the <see cref="P:GarteTo.Charts.SeriesValue.Value" />
        /// property defines a value of a given argument.
        /// </remarks>
        [GarteTo.Framework.Localization.LocalizableDescription("Charts.Description", "SeriesValue.Value", "Determines series point value.")]
        [Category("Data")]
        [XSerializable]
        [DefaultValue(0)]
        public double Value {
            get {return value;}
            set {
                this.value = value;
            }
        }
		/// <summary>
        /// <para>Constructor.</para>
		/// </summary>
		/// <param name="argument">
		/// <para>An argument for a new instance of series value.</para>
		/// </param>
		/// <param name="value">
		/// <para>A value for a new instance of series value.</para>
		/// </param>
        public SeriesValue(double argument, double value) : base(argument) {
            // The double argument is stored as its string form by the base constructor.
            this.value = value;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public SeriesValue() : this("0", 0) {}

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="argument">
        /// An argument for a new instance of series value.
        /// </param>
        /// <param name="value">
        /// A value for a new instance of series value.
        /// </param>
        public SeriesValue(string argument,double value) : base(argument) {
            this.value = value;
        }
        /// <summary>
        /// <para>Gets an object to represent in a chart.</para>
        /// </summary>
        /// <returns>
        /// <para>An object to represent in a chart.</para>
        /// </returns>
        public override object GetRepresentationObject (){
            // A simple value is represented by its number, boxed, not by its argument.
            return Value;
        }
        /// <summary>
        /// <para>Gets the series value bounds, i.e. the range which contains the value of the current series value.</para>
        /// </summary>
        /// <returns>
        /// <para>The series value bounds, i.e. the range which contains the value of the current series value.</para>
        /// </returns>
        public override Bounds GetValueBounds() {
            // The bounds hold the single value only.
            return (new Bounds(Value));
        }
        /// <summary>
        /// <para>Sums the current series value with another series value. </para>
        /// </summary>
        /// <param name="seriesValue">
        /// <para>A series value which must be summarized.</para>
        /// </param>
        public override void Sum(SeriesValueBase seriesValue) {
            // Values that are not SeriesValue instances, including null, are ignored. For example,
            // 2 summed with 3 gives 5.
            SeriesValue sv = seriesValue as SeriesValue;
            if(sv != null) {
                Value += sv.Value;
            }
        }
        /// <summary>
        /// <para>Makes a copy of the current series value object.</para>
        /// </summary>
        /// <returns>
        /// <para>A copy of the current series value object.</para>
        /// </returns>
        public override SeriesValueBase Clone() {
            // Argument and UserData are copied by reference, so the copy shares those objects with
            // this value.
            SeriesValue copy = new SeriesValue();

            copy.Argument = Argument;
            copy.Value = Value;
            copy.UserData = UserData;

            return copy;
        }
	}
}
