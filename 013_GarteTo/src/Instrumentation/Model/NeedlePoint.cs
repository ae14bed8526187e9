using System.ComponentModel;
using System.Drawing.Design;
using System.Runtime.InteropServices;
using GarteTo.Framework.Localization;
using GarteTo.Framework.Serialization;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Drawing.Design;

namespace GarteTo.Instrumentation.Model
{
	/// <summary>
	/// Represents a needle point element of a <see cref="Needle"/>.
	/// </summary>
	[ComVisible(true)]
	public class NeedlePoint
	{
		double portion;
		double width;

		#region Constructors

		/// <summary>
		/// Creates a new instance of the <see cref="NeedlePoint"/> with the portion and width defined as parameters.
		/// </summary>
		/// <param name="portion">The portion.</param>
		/// <param name="width">The width.</param>
		public NeedlePoint(double portion, double width)
		{
			this.portion = portion;
			this.width = width;
		}

		/// <summary>
		/// Creates a new instance of the <see cref="NeedlePoint"/> class.
		/// </summary>
		public NeedlePoint()
		{
		}
		#endregion // Constructors

		/// <summary>
		/// Gets or sets the relative position of the needle point.
		/// </summary>
		/// <value>The portion.</value>
		/// <remarks>
		/// Relative position ranges from 0 to infinity. <br/>
		/// 0 - Center point of needle<br/>
		/// 1 - Right or Top point of needle<br/>
		/// 0.5 - middle point between Right/Top and Center points of needle<br />
		/// 2 - a position point with a distance from Center point 
		///     equals 2 * distance between Center point and Right/Top points of needle.<br />
		/// Default value is 0.
		/// </remarks>
		[XSerializable]
		[DefaultValue(0d)]
		[Category("Geometry")]
		public double Portion
		{
			get { return portion; }
			set 
			{ 
				// The value is stored as given: there is no range check and no redraw is
				// triggered, unlike the arc angles. For example, with a center-to-top distance of
				// 40, a Portion of 0.5 places the point 20 from the center.
				portion = value; 
			}
		}

		/// <summary>
		/// Gets or sets the width of the needle in the point position.
		/// </summary>
		/// <value>The width.</value>
		/// <remarks>
		/// Default value is 0;
		/// </remarks>
		[XSerializable]
		[DefaultValue(0d)]
		[Category("Geometry")]
		[TypeConverter(typeof(MeasuredDoubleConverter))]
		public double Width
		{
			get { return width; }
			// The value is stored as given. MeasuredDoubleConverter affects only how Width is
			// converted for editing, not what is stored here.
			set { width = value; }
		}
	}
}
