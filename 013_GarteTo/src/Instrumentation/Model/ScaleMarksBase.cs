/*
 * Draws the ticks of a scale: major marks and the submarks between them, placed along the scale
 * found through the Scale property. OnPaint picks one of two paths. The discrete path marks each
 * discrete value the scale reports. The regular path takes its spacing from GetLength
 * (UseRoundValues, Step or Divisions), aligns the first mark to an origin with GetStartValue and
 * caps the mark count at 500. Subclasses supply geometry and drawing through GetWidth,
 * GetSubWidth, PaintMark and PaintSubMark.
 */
using System;
using System.ComponentModel;

using GarteTo.Framework;
using GarteTo.Framework.Model;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Drawing.Design;
using GarteTo.Framework.Serialization;
using GarteTo.Framework.Localization;
using GarteTo.Instrumentation.Model.Design;




namespace GarteTo.Instrumentation.Model
{
	/// <summary>
	/// Implements the <b><see cref="ScaleMarksBase"/></b> base class.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public abstract class ScaleMarksBase : ScaleElement
	{
		/// <exclude />
		private static int maxLabelsCount = 500;

		/// <exclude />
		protected ScaleMarksBase()
		{
		}
		
		/// <exclude />
		protected abstract double GetWidth(); 
		
		/// <exclude />
		protected abstract double GetSubWidth(); 

		/// <exclude />
		protected abstract void PaintMark(GraphicStream stream, double value, double length, Fill fill, 
			double distance, Stroke stroke, bool useStroke);
		
		/// <exclude />
		protected abstract void PaintSubMark(GraphicStream stream, double startValue, double endValue, 
			Fill fill, Stroke stroke, bool useStroke);


		#region Properties
			
		private int divisions = 10;
		/// <summary>
		/// Determines the scale ticks count.
		/// </summary>
		[DefaultValue(10)]
		[Category("Geometry")]
		[XSerializable]
		[Calculable]
		[LocalizableDescription("Instrumentation.Model.Description", "Ticks.Divisions", "Determines the scale ticks count.")]
		public int Divisions
		{
			get
			{
				return divisions;
			}
			set
			{
				// Zero and negative values are dropped without error, so Divisions stays positive
				// for the divisions in GetLength and GetRoundLabelsStep.
				if (value > 0 && divisions != value)
				{
					divisions = value;
					Invalidate();
				}
			}
		}

		private int subDivisions = 4;
		/// <summary>
		/// Determines the scale subticks count.
		/// </summary>
		[DefaultValue(4)]
		[Category("Geometry")]
		[XSerializable]
		[Calculable]
		[LocalizableDescription("Instrumentation.Model.Description", "Ticks.SubDivisions", "Determines the scale subticks count.")]
		public int SubDivisions
		{
			get
			{
				return subDivisions;
			}
			set
			{
				// Zero and negative values are ignored here as well.
				if (value > 0 && subDivisions != value)
				{
					subDivisions = value;
					Invalidate();
				}
			}
		}


		private SubTicksPosition subTicksPosition;
		/// <summary>
		/// Determines the subticks position relative to the base trajectory.
		/// </summary>
		[DefaultValue(SubTicksPosition.Near)]
		[Category("Geometry")]
		[XSerializable]
		[LocalizableDescription("Instrumentation.Model.Description", "Ticks.SubTicksPosition", "Determines the subticks position relative to the base trajectory.")]
		public SubTicksPosition SubTicksPosition
		{
			get
			{
				return subTicksPosition;
			}
			set
			{
				if(subTicksPosition != value)
				{
					subTicksPosition = value;
					Invalidate();
				}
			}
		}


		private bool useDescreteValues = false;
		/// <summary>
		/// Gets or sets a value that indicates whether this element use the descrete values.
		/// </summary>
		[DefaultValue(false)]
		[Category("Behaviour")]
		[XSerializable]
		[LocalizableDescription("Instrumentation.Model.Description", "ScaleMarksBase.UseDescreteValues", "Gets or sets a value that indicates whether this element use the descrete values.")]
		public bool UseDescreteValues
		{
			get
			{
				return useDescreteValues;
			}
			set
			{
				if (useDescreteValues != value)
				{
					useDescreteValues = value;
					Invalidate();
				}
			}
		}


		private SmartValue step = SmartValue.Auto;
		/// <summary>
		/// Determines interval between marks.
		/// </summary>
		[DefaultValue(typeof(SmartValue), "Auto")]
		[Category("Behaviour")]
		[XSerializable]
		[TypeConverter(typeof(SmartValueStepConverter))]
		[LocalizableDescription("Instrumentation.Model.Description", "ScaleMarksBase.Step", "Determines interval between marks.")]
		public SmartValue Step
		{
			get
			{
				return step;
			}
			set
			{
				if(step != value)
				{
					// Constant and Percent steps become the mark spacing, so zero is rejected,
					// while an Auto step's value is never read and passes. Negative steps are
					// accepted, and GetLength uses their absolute value.
					if(value.Value == 0 && value.Kind != SmartValueKind.Auto)
					{
						throw ExceptionBuilder.ArgumentZero("Step");
					}

					step = value;
					Recalculate();
					Invalidate();
				}
			}
		}


		private bool useRoundValues = false;
		/// <summary>
		/// Use round values.
		/// </summary>
		[DefaultValue(false)]
		[Category("Behaviour")]
		[XSerializable]
		[LocalizableDescription("Instrumentation.Model.Description", "ScaleMarksBase.UseRoundValues", "Use round values.")]
		public bool UseRoundValues
		{
			get
			{
				return useRoundValues;
			}
			set
			{
				if(UseRoundValues != value)
				{
					useRoundValues = value;
					Recalculate();
					Invalidate();
				}
			}
		}

		#endregion

		#region Methods


		/// <exclude />
		[ExcludeDocumentation]
		protected double GetSubTicksInternalRadius()
		{
			// Places the subtick band inside the main tick band: Near shares its inner edge,
			// Center centres it and Far shares its outer edge. With Distance 100, width 10 and
			// subwidth 4, Center gives 103 and Far gives 106.
			switch (this.SubTicksPosition)
			{
				case SubTicksPosition.Near:
					return Distance;
				case SubTicksPosition.Center:
					return Distance + GetWidth() / 2 - GetSubWidth() / 2;
				case SubTicksPosition.Far:
					return Distance + GetWidth() - GetSubWidth();
				default:
					return Distance;
			}
		}


		/// <exclude />
		public override void OnPaint(PaintArguments args, Fill fill, Stroke stroke)
		{
			// Discrete mode ignores Step, Origin, Divisions and UseRoundValues.
			if (UseDescreteValues)
			{
				PaintDescreteTicks(args, fill, stroke, stroke != null);
				return;
			}

			Paint(args, fill, stroke, stroke != null);
		}

		
		private void PaintDescreteTicks(PaintArguments args, Fill fill, Stroke stroke, bool useStroke)
		{
			GraphicStream stream = args.Stream;
			IScale scale = Scale;
			if (scale != null)
			{
				// With no discrete values nothing is drawn and start is never used.
				int count = scale.GetDiscreteValuesCount();
				double start = 0, next = 0;
				if (count > 0)
				{
					start = scale.FromRealValue(scale.GetDiscreteValue(0));
				}

				for (int i = 0; i < count; i++)
				{
					PaintMark(stream, start, GetWidth(), fill, Distance, stroke, useStroke);
					// Submarks only join consecutive values, so count marks get count - 1
					// submarks.
					if (i != count - 1)
					{
						next = scale.FromRealValue(scale.GetDiscreteValue(i + 1));
						PaintSubMark(stream, start, next, fill, stroke, useStroke);
						start = next;
					}
				}
			}
		}
		
		private double GetLength()
		{
			double length = 0;
			IScale scale = Scale;
			// Scale is dereferenced without a null check, so callers must test it first, as Paint
			// does. Round values override Step: range 0..100 with 7 divisions gives a raw step of
			// about 14.3, scaled to 1.43, rounded up to 2 and scaled back to 20.
			if(UseRoundValues)
			{
				length = GetRoundLabelsStep(scale.Maximum, scale.Minimum, Divisions);
			}
			else
			{
				switch(step.Kind)
				{
					case SmartValueKind.Auto:
						// Auto example: range 0..50 with 10 divisions gives 5.
						length = (scale.Maximum - scale.Minimum) / Divisions;
						break;
					case SmartValueKind.Constant:
						length = Math.Abs(step.Value);
						break;
					case SmartValueKind.Percent:
						// Percent example: 25 on range 0..200 gives 50.
						length = (scale.Maximum - scale.Minimum) * Math.Abs(step.Value) / 100;
						break;
				}
			}
			return length;
		}
		
		private void Paint(PaintArguments args, Fill fill, Stroke stroke, bool useStroke)
		{
			// Any exception thrown while laying out or drawing the marks is caught and discarded,
			// so painting stops silently at that point.
			try
			{
				GraphicStream stream = args.Stream;
				IScale scale = Scale;
				if(scale != null)
				{
					double length = GetLength();
					// Round mode aligns the grid to 0d instead of Origin.
					SmartValue origin = UseRoundValues ? (SmartValue)0d : Origin;
					SmartValue st = UseRoundValues ? (SmartValue)GetRoundLabelsStep(scale.Maximum, scale.Minimum, Divisions) : Step;
					// Shifts the origin by whole lengths to the first grid point at or above
					// Minimum: origin 12, minimum 0 and length 5 give 2.
					double startValue = GetStartValue(scale, origin, length);

					int n = 0;
					switch(st.Kind)
					{
						case SmartValueKind.Auto:
							n = Divisions;
							break;
						case SmartValueKind.Constant:
							// Counts grid points from the start value up to Maximum: maximum 100,
							// start 3 and step 5 give floor(97 / 5) + 1 = 20.
							n = (int)Math.Floor((scale.Maximum - GetStartValue(scale, Origin, st.Value)) /
								Math.Abs(st.Value)) + 1;
							break;
						case SmartValueKind.Percent:
							double value = (scale.Maximum - scale.Minimum) / 100.0 * Math.Abs(st.Value);
							n = (int)Math.Floor((scale.Maximum - GetStartValue(scale, Origin, value)) /
								((scale.Maximum - scale.Minimum) / 100.0 * Math.Abs(st.Value))) + 1;
							break;
					}
					// The cap bounds the loop when the step is tiny relative to the range.
					n = Math.Min(n, maxLabelsCount);


					// Runs from -1 to n inclusive, drawing n + 2 marks: one before startValue,
					// then the counted ones and one more. Start 3, length 5 and n 20 draw marks
					// from -2 through 103.
					for(int i = -1; i <= n; i++)
					{
						double v = startValue + i * length;
						PaintMark(stream, v, GetWidth(), fill, Distance, stroke, useStroke);
						// The last mark gets no submark after it.
						if(i != n)
							PaintSubMark(stream, v, v + length, fill, stroke, useStroke);
					}

				}
			}
			catch(Exception)
			{
			}
			
		}


		/// <exclude />
		protected new bool NeedPaint(double value)
		{
			// A value is painted only if it passes the MinLimit and MaxLimit test and lies within
			// the scale's Minimum..Maximum. With Auto limits on a 0..100 scale, 103 is refused.
			bool res = IsPaint(value);
			if(res)
			{
				IScale scale = Scale;
				if(scale != null)
				{
					res = value >= scale.Minimum && value <= scale.Maximum;
				}
			}
			return res;
		}

		#endregion
	}
}
