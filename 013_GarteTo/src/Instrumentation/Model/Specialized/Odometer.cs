/*
 * Draws a mechanical-style odometer as a row of digit cells filling the element's bounds from
 * right to left. DrawContent paints the background and outline, then DrawNumber works out how many
 * cells fit, splits the whole part of Value into digits and calls DrawDigit for each cell. The
 * fractional part of Value animates a roll: the rightmost digit always scrolls toward its next
 * digit, and a higher digit also scrolls when every digit to its right is 9. The fonts and fills
 * are read fresh on each paint, so changing them only needs an invalidation.
 */
namespace GarteTo.Instrumentation.Model.Specialized
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using GarteTo.Framework;
	using GarteTo.Framework.Drawing;
    using GarteTo.Framework.Localization;
    using GarteTo.Framework.Utilities;
    using GarteTo.Framework.Model;
    using GarteTo.Instrumentation.Styles;

    [System.ComponentModel.Designer(typeof(GarteTo.Instrumentation.Model.Design.SpecificRecangleDesigner), typeof(GarteTo.Framework.Model.Design.ElementDesigner))]
	[DefaultProperty("Value")]
    [ToolboxImage(typeof(Odometer))]
#pragma warning disable 1591
	public class Odometer : RectangleElement
	{
		/// <summary>
		/// The defaults give the rightmost cell a red gradient with a blue digit, and the other
		/// cells a dark gradient with black digits.
		/// </summary>
		public Odometer()
            : base()
		{
            Fill fill = new MultiGradientFill(90);
            (fill as MultiGradientFill).Colors.Add(new GradientColor(System.Drawing.Color.FromArgb(32, 32, 32), 0));
            (fill as MultiGradientFill).Colors.Add(new GradientColor(System.Drawing.Color.White, 0.5));
            (fill as MultiGradientFill).Colors.Add(new GradientColor(System.Drawing.Color.FromArgb(32, 32, 32), 1));
            this.backFill = fill;

            fill = new MultiGradientFill(90);
            (fill as MultiGradientFill).Colors.Add(new GradientColor(System.Drawing.Color.Red, 0));
            (fill as MultiGradientFill).Colors.Add(new GradientColor(System.Drawing.Color.FromArgb(255, 255, 192), 0.5));
            (fill as MultiGradientFill).Colors.Add(new GradientColor(System.Drawing.Color.Red, 1));
            this.firstDigitBackFill = fill;

            this.firstDigitForeFill = new SolidFill(Color.Blue);
            this.foreFill = new SolidFill(Color.Black);
		}

        /// <summary>
        /// "First digit" here means the rightmost cell, the one drawn with loop index 0 in
        /// DrawNumber.
        /// </summary>
        Fill firstDigitForeFill;
		[LocalizableDescription("Instrumentation.Model.Description", "Odometer.FirstDigitForeFill", "Determines the foreground fill for first digit.")]
        [GarteTo.Framework.Serialization.XSerializable]
        [Category("Appearance")]
        public Fill FirstDigitForeFill
        {
            get { return this.firstDigitForeFill; }
            set
            {
                // Repaints only when a different fill is assigned; the same pattern holds for the
                // other fill setters.
                if (this.firstDigitForeFill != value)
                {
                    this.firstDigitForeFill = value;
                    Invalidate();
                }
            }
        }

        Fill firstDigitBackFill;
		[LocalizableDescription("Instrumentation.Model.Description", "Odometer.FirstDigitBackFill", "Determines the background fill for first digit.")]
        [GarteTo.Framework.Serialization.XSerializable]
        [Category("Appearance")]
        public Fill FirstDigitBackFill
        {
            get { return this.firstDigitBackFill; }
            set
            {
                if (this.firstDigitBackFill != value)
                {
                    this.firstDigitBackFill = value;
                    Invalidate();
                }
            }
        }

        Fill backFill;
		[LocalizableDescription("Instrumentation.Model.Description", "Odometer.BackFill", "Determines the background fill for digits.")]
        [GarteTo.Framework.Serialization.XSerializable]
        [Category("Appearance")]
		public Fill BackFill
        {
            get { return this.backFill; }
            set
            {
                if (this.backFill != value)
                {
                    this.backFill = value;
                    Invalidate();
                }
            }
        }

        Fill foreFill;
		[LocalizableDescription("Instrumentation.Model.Description", "Odometer.ForeFill", "Determines the foreground fill for digits.")]
        [GarteTo.Framework.Serialization.XSerializable]
        [Category("Appearance")]
		public Fill ForeFill
        {
            get { return this.foreFill; }
            set
            {
                if (this.foreFill != value)
                {
                    this.foreFill = value;
                    Invalidate();
                }
            }
        }

        FontDescriptor font;
        [LocalizableDescription("Instrumentation.Model.Description", "Odometer.Font", "The font that is used for display text.")]
        [GarteTo.Framework.Serialization.XSerializable]
        [Category("Appearance")]
        public FontDescriptor Font
        {
            get
            {
                // When no font of its own is set, the font comes from the element's style, and the
                // getter returns null if there is no style either.
                if (this.font == null)
                {
                    Style style = GetStyle();
                    if (style != null)
                        return style.Font;
                }
                return this.font;
            }
            set
            {
                if (this.font != value)
                {
                    this.font = value;
                    Invalidate();
                }
            }
        }

        /// <exclude/>
        [ExcludeDocumentation]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool ShouldSerializeFont()
        {
            // The font is serialized only when set explicitly, so a style-supplied font is never
            // saved.
            return (this.font != null);
        }

        /// <exclude/>
        [ExcludeDocumentation]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ResetFont()
        {
            // Clearing the font makes the getter fall back to the style font again.
            Font = null;
        }

        /// <summary>
        /// A new odometer starts out showing 123.
        /// </summary>
        double value = 123;
        [GarteTo.Framework.Localization.LocalizableDescription("Instrumentation.Model.Description", "Odometer.Value", "Determines the displaying value.")]
        [Calculable]
        [GarteTo.Framework.Serialization.XSerializable]
        [Category("Geometry")]
        [DefaultValue(0)]
		public double Value
        {
            get { return this.value; }
            set
            {
                // Recalculate and repaint run only when the value actually changes.
                if (this.value != value)
                {
                    this.value = value;
                    Recalculate();
                    Invalidate();
                }
            }
        }

        void DrawDigit(GraphicStream stream, VectorRectangle rect, Fill fill, Fill digitFill, int digit, double delta)
        { 
            // Without a font, not even the cell background is drawn.
            if (this.Font != null)
            {
                stream.BeginGroup();
                stream.ClipRectangle(rect);
                stream.FillRectangle(fill, rect);

                // The digit after 9 wraps round to 0, as on a counter wheel.
                int next = (digit == 9) ? 0 : digit + 1;

                Font font = this.Font.GetFont();
                Vector sz = GarteTo.Framework.Utilities.GraphicsUtilites.MeasureText("8", font);
                // The roll distance is the text height of "8", even though the variable is named
                // for width.
                double symWidth = sz.Height ;
                VectorRectangle rectNext = rect;

                // With a height of 20 and delta 0.4, the current digit moves up by 8 and the next
                // digit sits 12 below its normal place, so the two slide together inside the clip.
                rectNext.Y += symWidth - symWidth * delta;
                rect.Y -= (int)(symWidth * delta);

                stream.DrawText(digit.ToString(), font, digitFill, rect, System.Drawing.ContentAlignment.MiddleCenter);

                // At delta 0 only the current digit is drawn.
                if (delta != 0)
                    stream.DrawText(next.ToString(), font, digitFill, rectNext, System.Drawing.ContentAlignment.MiddleCenter);
                // The font from GetFont is disposed here because a new one is made on every call.
                font.Dispose();

                stream.EndGroup();
            }		
        }

        void DrawNumber(GraphicStream stream)
        {
            VectorRectangle self = Bounds;

            // This fallback size is used when no font is available to measure.
            Vector symbSize = new Vector(28, 60);
            if (this.Font != null)
                using (Font font = this.Font.GetFont())
                    symbSize = GarteTo.Framework.Utilities.GraphicsUtilites.MeasureText("8", font);

            // Each cell is one digit width plus 2 units of spacing; a width of 130 with 30-unit
            // digits gives 4 cells.
            int digitCount = (int)(self.Width / (symbSize.Width + 2));

            int[] intV = new int[digitCount];

            string str = string.Empty;
            int i;
            for (i = 0; i < digitCount; i++)
                str += "0";

            double val = Math.Floor(this.Value);
            // A format string of digitCount zeros pads with leading zeros, and the substring keeps
            // only the last digitCount digits: 123.4 with 4 cells gives "0123", and 12345 gives
            // "2345". The sign of a negative value is not shown.
            string intVal = Math.Abs(val).ToString(str);
            intVal = intVal.Substring(intVal.Length - digitCount);

            for (i = 0; i < digitCount; ++i)
                intV[i] = short.Parse(intVal[i].ToString());

            for (i = 0; i < digitCount; i++)
            {
                // Index 0 walks the cells from the right, so id picks the matching digit from the
                // left-to-right array.
                int id = digitCount - i - 1;
                int digit = intV[id];

                // The cell for index i sits at X + Width - (i + 1) * (digit width + 2), so 4 cells
                // of width 30 in a 130-wide element start at X+98, X+66, X+34 and X+2.
                VectorRectangle rect = new VectorRectangle(self.X + self.Width - (i + 1) * (symbSize.Width + 2), self.Y, symbSize.Width, self.Height);

                double delta = 0;
                // For 129.4 with cells "0129", the units digit rolls by 0.4; the tens digit also
                // rolls, because every digit to its right is 9, but the hundreds digit does not.
                if (i == 0)
                    delta = this.value - Math.Floor(this.value);
                else
                {
                    bool eq = true;
                    for (int j = id + 1; j <= digitCount - 1; j++)
                        if (intV[j] != 9)
                            eq = false;
                    if (eq)
                        delta = this.value - Math.Floor(this.value);
                }

                // Only the rightmost cell uses the first-digit fills.
                Fill backFill = (i == 0) ?  this.FirstDigitBackFill : this.BackFill;
                Fill foreFill = (i == 0) ?  this.FirstDigitForeFill : this.ForeFill;

                DrawDigit(stream, rect, backFill, foreFill, digit, delta);
            }
		}

        protected override void DrawContent(PaintArguments args, Fill fill, Stroke stroke)
		{
            // The frame is drawn before DrawNumber so the digit cells are painted on top of it.
            base.DrawContent(args, fill, stroke);

            VectorRectangle rect = this.Bounds;

            args.Stream.FillRectangle(fill, rect);
            args.Stream.DrawRectangle(stroke, rect);

		    DrawNumber(args.Stream);
		}
	}
#pragma warning restore 1591
}
