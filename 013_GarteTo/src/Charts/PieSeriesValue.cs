using System.Runtime.InteropServices;

using GarteTo.Framework;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Localization;
using GarteTo.Framework.Serialization;

namespace GarteTo.Charts
{
	/// <summary>
	/// Represents an entity to serialize and deserialize 
	/// properties of the <see cref="PieSeries"/> class.
	/// </summary>
	[ComVisible(true)]
	public class PieSeriesValue : SeriesValue
	{
		///<exclude/>
		GarteTo.Framework.Drawing.Fill fill;
		
		[XSerializable]
		[LocalizableDescription("Charts.Description", "PieSeriesValue.Fill", "Determines the Fill object that is used for segment painting.")]
		[System.ComponentModel.DefaultValue(null)]
		[System.ComponentModel.Category("Appearance")]
		/// <summary>
		/// Gets or sets the Fill object that is used for segment painting.
		/// </summary>
		public GarteTo.Framework.Drawing.Fill Fill
		{
			get { return fill; }
			set { fill = value; }
		}

		///<exclude/>
		double shift;
		
		[LocalizableDescription("Charts.Description", "PieSeriesValue.Shift", "Determines segment shift relatively the center.")]
		[XSerializable]
		[System.ComponentModel.DefaultValue(0)]
		[System.ComponentModel.Category("Geometry")]
		/// <summary>
		/// Gets or sets  segment shift relatively the figure center.
		/// </summary>
		public double Shift
		{
			get { return shift; }
			set 
			{
				// The accepted range is 0 to 1 inclusive; a value outside it throws and leaves the
				// current shift unchanged.
				if (value < 0 || value > 1)
					throw ExceptionBuilder.ArgumentOutOfSpecificRange("Shift", 0, 1);
				shift = value;
			}
		}

		/// <summary>
		/// To create new <see cref="PieSeriesValue"/> object.
		/// </summary>
		/// <param name="argument">The argument value.</param>
		/// <param name="value">The series value.</param>
		/// <param name="fill">The Fill object that is used for segment painting.</param>
		public PieSeriesValue(double argument, double value, 
		                                  GarteTo.Framework.Drawing.Fill fill) : base(argument, value)
		{
			// Fill may be null here; Shift keeps its default of 0.
			Fill = fill;
			
		}
		
		/// <summary>
		/// To create new <see cref="PieSeriesValue"/> object.
		/// </summary>
		/// <param name="argument">The argument value.</param>
		/// <param name="value">The series value.</param>
		/// <param name="fill">The Fill object that is used for segment painting.</param>
		public PieSeriesValue(string argument, double value, 
		                                  GarteTo.Framework.Drawing.Fill fill) : base(argument, value)
		{
			Fill = fill;
		}

		/// <summary>
		/// To create new <see cref="PieSeriesValue"/> object.
		/// </summary>
		public PieSeriesValue()
		{
			
		}

		/// <inheritdoc />
		public override SeriesValueBase Clone()
		{
			// The copy carries Argument, Value, UserData, Fill and Shift; any other state is not
			// copied.
			PieSeriesValue result = new PieSeriesValue();
			result.Argument = Argument;
			result.Value = Value;
			result.UserData = UserData;
			
			// Fill is passed through Atom.GetImmutableOrNull rather than assigned directly; a null
			// Fill stays null on the copy.
			if (Fill != null)
				result.Fill = Atom.GetImmutableOrNull(Fill) as Fill;

			// Going through the setter repeats the range check, which cannot fail because this
			// object's shift already passed it.
			result.Shift = Shift;

			return result;
		}
	}
}
