using System.ComponentModel;
using System.Runtime.InteropServices;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Drawing.Design;
using GarteTo.Framework.Serialization;
using GarteTo.Framework.Expressions;
using GarteTo.Framework.Model;
using GarteTo.Framework.Localization;
using GarteTo.Instrumentation.Model.Design;
using GarteTo.Instrumentation.Model.Drawing;

namespace GarteTo.Instrumentation.Model
{
	/// <summary>
	/// An abstract class that represents a level on a scale.
	/// </summary>
	[ComVisible(true)]
	public abstract class LevelBase : ValuePresenterScaleElement
	{
		private System.Drawing.Color startColor = System.Drawing.Color.Black;
		private System.Drawing.Color endColor = System.Drawing.Color.White;
		private int divisions = 0;
		private Stroke divisionsStroke = null;
		/// <summary>
		/// The collection is created here and exposed without a setter, so callers change its
		/// contents, not the instance.
		/// </summary>
		private ColorSectionCollection colors = new ColorSectionCollection();

		/// <summary>
		/// The divisions count for this element.
		/// </summary>
		[Category("Appearance"),
		Calculable,
		DefaultValue(0),
		XSerializable,
		LocalizableDescription("Instrumentation.Model.Description", "LevelBase.Divisions", "The divisions count for this element.")] 
		public int Divisions
		{
			get
			{
				return divisions;
			}
			set
			{
				if (divisions != value)
				{
					divisions = value;
					this.Recalculate();
					this.Invalidate();
				}
			}
		}

		/// <summary>
		/// The Stroke for divisions separator painting.
		/// </summary>
		[Category("Appearance"),
		DefaultValue(null),
		XSerializable,
		Calculable,
		LocalizableDescription("Instrumentation.Model.Description", "LevelBase.DivisionsStroke", "The Stroke for divisions separator painting.")] 
		public Stroke DivisionsStroke
		{
			get
			{
				return divisionsStroke;
			}
			set
			{
				if (divisionsStroke != value)
				{
					divisionsStroke = value;
					this.Recalculate();
					this.Invalidate();
				}
			}
		}

		/// <summary>
		/// The start color for this element.
		/// </summary>
		[Category("Appearance"),
		DefaultValue(typeof(System.Drawing.Color), "Black"),
		XSerializable,
		Calculable,
		LocalizableDescription("Instrumentation.Model.Description", "LevelBase.StartColor", "The start color for this element.")] 
		public System.Drawing.Color StartColor
		{
			get
			{
				return startColor;
			}
			set
			{
				// Colours are compared by ARGB, so Color.Black and Color.FromArgb(255, 0, 0, 0)
				// count as equal and trigger no recalculation, even though Color equality would
				// tell them apart by name.
				if (startColor.ToArgb() != value.ToArgb())
				{
					startColor = value;
					this.Recalculate();
					this.Invalidate();
				}
			}
		}

		/// <summary>
		/// The end color for this element.
		/// </summary>
		[Category("Appearance"),
		DefaultValue(typeof(System.Drawing.Color), "White"),
		XSerializable,
		Calculable,
		LocalizableDescription("Instrumentation.Model.Description", "LevelBase.EndColor", "The end color for this element.")] 
		public System.Drawing.Color EndColor
		{
			get
			{
				return endColor;
			}
			set
			{
				// The same ARGB comparison as StartColor applies here.
				if (endColor.ToArgb() != value.ToArgb())
				{
					endColor = value;
					this.Recalculate();
					this.Invalidate();
				}
			}
		}

		/// <summary>
		/// The collection of colors used in the level gradient fill.
		/// </summary>
		[Category("Appearance"),
		XSerializable,
		LocalizableDescription("Instrumentation.Model.Description", "LevelBase.Colors", "The collection of colors used in the level gradient fill.")] 
		public ColorSectionCollection Colors
		{
			get
			{
				return colors;
			}
		}

		/// <summary>
		/// Determines the start-point of the element.
		/// </summary>
		/// <param name="distance">The distance to the start-point.</param>
		public override void SetStartDistance(double distance)
		{
			// Distance refers to the element's middle, so the start point is shifted by half the
			// size. A distance of 20 with size 10 gives Distance 25.
			this.Distance = distance + this.GetSize() / 2;
		}
	}
}
