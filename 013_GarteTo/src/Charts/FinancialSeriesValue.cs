using System.Runtime.InteropServices;

using GarteTo.Framework.Localization;
using GarteTo.Framework.Serialization;
using System.ComponentModel;

namespace GarteTo.Charts {
	/// <summary>
	/// The series value at <see cref="T:GarteTo.Charts.FinancialSeriesView" />.
	/// </summary>
    [ComVisible(true)]
	public class FinancialSeriesValue : SeriesValueBase {
		/// <summary>
		/// Determines the Hi value of the financial data.
		/// </summary>
        [GarteTo.Framework.Localization.LocalizableDescription("Charts.Description", "FinancialSeriesValue.Hi", "Determines the Hi value of the financial data.")]
        [Category("Data")]
       	[XSerializable]
        [DefaultValue(0)]
        public double Hi {
            get {return hi;}
            set {
                hi = value;
            }
        }

		/// <summary>
		/// Determines the Lo value of the financial data.
		/// </summary>
        [GarteTo.Framework.Localization.LocalizableDescription("Charts.Description", "FinancialSeriesValue.Lo", "Determines the Lo value of the financial data.")]
        [Category("Data")]
       	[XSerializable]
        [DefaultValue(0)]
        public double Lo {
            get {return lo;}
            set {
                lo = value;
            }
        }

		/// <summary>
		/// Determines the Open value of the financial data.
		/// </summary>
        [GarteTo.Framework.Localization.LocalizableDescription("Charts.Description", "FinancialSeriesValue.Open", "Determines the Open value of the financial data.")]
        [Category("Data")]
       	[XSerializable]
        [DefaultValue(0)]
        public double Open {
            get {return open;}
            set {
                open = value;
            }
        }

		/// <summary>
		/// Determines the Close value of the financial data.
		/// </summary>
        [GarteTo.Framework.Localization.LocalizableDescription("Charts.Description", "FinancialSeriesValue.Close", "Determines the Close value of the financial data.")]
        [Category("Data")]
       	[XSerializable]
        [DefaultValue(0)]
        public double Close {
            get {return close;}
            set {
                close = value;
            }
        }
        /// <summary>
        /// All four fields start at 0.
        /// </summary>
        double hi;
        double lo;
        double open;
        double close;

        /// <summary>
        /// <para>Gets the series value bounds, i.e. the range which contains the value of the current series value.</para>
        /// </summary>
        /// <returns>
        /// <para>The series value bounds, i.e. the range which contains the value of the current series value.</para>
        /// </returns>
        public override Bounds GetValueBounds() {
            // The bounds start from Hi and Lo, then widen to include Open and Close. For example,
            // Hi 10, Lo 8, Open 7 and Close 9 give a range from 7 to 10.
            Bounds bounds = new Bounds(Hi, Lo);

            bounds.Union(Open);
            bounds.Union(Close);

            return bounds;
        }
        /// <summary>
        /// <para>Sums the current series value with another series value. </para>
        /// </summary>
        /// <param name="seriesValue">
        /// <para>A series value which must be summarized.</para>
        /// </param>
        public override void Sum(SeriesValueBase seriesValue) {
            // Each of the four fields is summed on its own, for example Hi 10 plus 12 gives 22.
            // Values of other types and null are ignored.
            FinancialSeriesValue fin = seriesValue as FinancialSeriesValue;

            if(fin != null) {
                Hi += fin.Hi;
                Lo += fin.Lo;
                Open += fin.Open;
                Close += fin.Close;
            }
        }
        /// <summary>
        /// <para>Makes a copy of the current series value object.</para>
        /// </summary>
        /// <returns>
        /// <para>A copy of the current series value object.</para>
        /// </returns>
        public override GarteTo.Charts.SeriesValueBase Clone() {
            FinancialSeriesValue copy = new FinancialSeriesValue();

            copy.Argument = Argument;

            copy.Hi = Hi;
            copy.Lo = Lo;
            copy.Close = Close;
            copy.Open = Open;
            // Argument and UserData are shared by reference with the copy.
            copy.UserData = UserData;

            return copy;
        }
        /// <summary>
        /// <para>Gets an object to represent in a chart.</para>
        /// </summary>
        /// <returns>
        /// <para>An object to represent in a chart.</para>
        /// </returns>
        public override object GetRepresentationObject (){
            // There is no single number for four prices, so the argument represents the value.
            return Argument;
        }

	}
}
