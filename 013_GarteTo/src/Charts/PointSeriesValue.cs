using System.ComponentModel;
using System.Runtime.InteropServices;

using GarteTo.Framework.Localization;
using GarteTo.Framework.Serialization;

namespace GarteTo.Charts {
    /// <summary>
    ///   <para>An inheritor of a <see cref="T:GarteTo.Charts.SeriesValue" /> object that is supposed to be represented as a point.</para>
    /// </summary>
    [ComVisible(true)]
	public class PointSeriesValue : SeriesValue {
        /// <summary>
        /// <para>Represents a radius.</para>
        /// </summary>
        double radius;

        /// <summary>
        /// <para>Determines the radius of a series point in all series view objects that supposes</para>
        /// <para>to draw points of the <see cref="T:GarteTo.Charts.Series" /> object.</para>
        /// </summary>
        [GarteTo.Framework.Localization.LocalizableDescription("Charts.Description", "PointSeriesValue.Radius", "Determines the radius of series points.")]
        [Category("Data")]
        [XSerializable]
        [DefaultValue(1)]
        public double Radius {
            // The parameterless constructor sets the radius to 1, which matches the default.
            get {return radius;}
            set {
                radius = value;
            }
        }

        /// <summary>
        /// <para>Constructor.</para>
        /// </summary>
        public PointSeriesValue() : this("0", 0, 1) {}

        /// <summary>
        /// <para>Constructor.</para>
        /// </summary>
        /// <param name="argument">
        /// <para>An argument for a new instance of series value.</para>
        /// </param>
        /// <param name="value">
        /// <para>A value for a new instance of series value.</para>
        /// </param>
        /// <param name="radius">
        /// <para>A radius for a new instance of series value.</para>
        /// </param>
        public PointSeriesValue(string argument, double value, double radius) : base(argument, value) {
            // The radius is set through the property after the base sets the argument and value.
            Radius = radius;
        }

        /// <summary>
        /// This override is needed because SeriesValue.Clone creates a plain SeriesValue and would
        /// drop the radius.
        /// </summary>
        public override SeriesValueBase Clone (){
            PointSeriesValue val = new PointSeriesValue();

            val.Argument = Argument;
            val.Radius = Radius;
            val.Value = Value;
            // UserData and Argument are shared by reference with the copy.
            val.UserData = UserData;

            return val;
        }
	}
}
