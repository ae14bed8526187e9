using System;
using System.Runtime.InteropServices;
using GarteTo.Framework.Drawing;

namespace GarteTo.Instrumentation.Model
{
	/// <summary>
	/// Represents axes labels.
	/// </summary>
	[Obsolete("This class is obsolete; use class CustomLabels instead")]
	[ComVisible(true)]
	[ToolboxImage(typeof(TextLabels))]
	public class TextLabels : CustomLabels
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="TextLabels"/> class.
		/// </summary>
		public TextLabels()
		{
		}
	}
}
