/*
 * Keeps a numeric format string for scale labels. Each time the string changes, it is turned into
 * a custom TextFormat on the inherited Format property, and the element is repainted.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

using GarteTo.Framework.Drawing;
using GarteTo.Framework.Localization;
using GarteTo.Framework.Serialization;
using GarteTo.Framework.Text;

namespace GarteTo.Instrumentation.Model
{
	/// <summary>
	/// Represent a class for drawing the numeric labels.
	/// </summary>
	[Obsolete("This class is obsolete; use class ScaleLabels instead")]
	[ToolboxImage(typeof(ScaleLabels))]
	[ComVisible(true)]
	public class NumericLabels : ScaleLabels
	{
		/// <summary>
		/// Determines the format used to display numeric labels.
		/// </summary>
		private string numbersFormat = "####0.##";
		[LocalizableDescription("Instrumentation.Model.Description", "NumericLabels.NumbersFormat",
   "Determines the format used to display numeric labels.")]
		[XSerializable]
		[Category("Appearance"), DefaultValue("####0.##")]
		public string NumbersFormat
		{
			get { return numbersFormat; }
			set
			{
				if (numbersFormat != value)
				{
					numbersFormat = value;
					// A null or whitespace-only string such as "  " is stored, but the current
					// Format stays in place.
					if (numbersFormat != null && numbersFormat.Trim().Length != 0)
					{
						// A fresh TextFormat replaces the previous one rather than changing it, so
						// any other settings on the old Format are dropped.
						Format = new TextFormat();
						Format.FormatStyle = TextFormatStyle.Custom;
						Format.FormatMask = numbersFormat;
					}
					// Runs for every change, including blank strings that left Format untouched.
					Invalidate();
				}
			}
		}
	}
}
