/*
 * Models a spring drawn as a zigzag between the line's start and end points. CalculatePoints
 * builds the polyline from CoilsCount and Amplitude, and both painting and hit-testing use it.
 * Fill is hidden and always reads null, and changing either geometry property invalidates the
 * element.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

using GarteTo.Framework.Drawing;
using GarteTo.Framework.Drawing.Design;
using GarteTo.Framework.Localization;
using GarteTo.Framework.Model;
using GarteTo.Framework.Model.Design;
using GarteTo.Framework.Serialization;
using GarteTo.Instrumentation.Model.Design;

namespace GarteTo.Instrumentation.Model
{
	/// <summary>
    /// Пружина. Элемент - линия, соединённая с двумя отдельными точками.
	/// </summary>
	[Designer( typeof( SpringDesigner ), typeof( ElementDesigner ) )]
	[ToolboxImage( typeof( Spring ) )]
	[ComVisible( true )]
	public class Spring : LineElement
	{
        private double amplitude = 100;
        private int coilsCount = 10;

		/// <summary>
		/// Обнулить.
		/// </summary>
		[Browsable( false )]
		public new Fill Fill
		{
			get
			{
				// Always null, and the setter discards any value, so a spring has no fill.
				return null;
			}
			set
			{
			}
		}

        /// <summary>
        /// Высота витков пружины. По умолчанию - 100.
        /// </summary>
        [XSerializable]
        [Category( "Geometry" )]
        [DefaultValue( (double)100 )]
        [Calculable]
        [LocalizableDescription( "Instrumentation.Model.Description", "Spring.Amplitude", "Determines the amplitude of the spring coils." )]
        [TypeConverter( typeof( MeasuredDoubleConverter ) )]
        public double Amplitude
        {
            get
            {
                return this.amplitude;
            }
            set
            {
                // Only a real change invalidates the element; negative and zero amplitudes are
                // stored as given.
                if ( this.amplitude != value )
                {
                    this.amplitude = value;
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Количество витков. По умолчанию - 10.
        /// </summary>
        [XSerializable]
        [Category( "Geometry" )]
        [DefaultValue( 10 )]
        [Calculable]
        [LocalizableDescription( "Instrumentation.Model.Description", "Spring.CoilsCount", "Determines the sping coils count." )]
        public int CoilsCount
        {
            get
            {
                return this.coilsCount;
            }
            set
            {
                // Negative counts become their absolute value and zero is ignored, so the count
                // stays at least 1 and CalculatePoints never divides by zero. Math.Abs throws
                // OverflowException for int.MinValue.
                value = Math.Abs(value);
                if ( this.coilsCount != value && value != 0 )
                {
                    this.coilsCount = value;
                    this.Invalidate();
                }
            }
        }

        private Vector[] CalculatePoints()
        {
            // Holds one zigzag vertex per coil plus the two end points. For example, start (0,0),
            // end (100,0), 2 coils and amplitude 100 give a shift of length 50. The points are
            // then start, (25,0)+side, (75,0)−side and end, where side is the perpendicular of
            // length 100.
            Vector[] points = new Vector[this.CoilsCount + 2];
            points[0] = this.StartPoint;
            Vector shift = this.EndPoint - this.StartPoint;
            Vector side = shift.GetPerpendicular();
            side.Length = this.Amplitude;
            shift.Length /= this.CoilsCount;
            int i = 1;
            for ( int j = 1; j <= this.CoilsCount; j++ )
            {
                // Each vertex sits at the middle of its coil's span, and i flips sign to alternate
                // the side.
                points[j] = this.StartPoint + shift * ( j - 0.5 ) + side * i;
                i *= -1;
            }
            points[points.Length-1] = this.EndPoint;
            return points;
        }

        /// <exclude/>
        public override void OnPaint ( PaintArguments args, Fill fill, Stroke stroke )
        {
            args.Stream.DrawLine( stroke, this.CalculatePoints() );
        }

        /// <exclude/>
        public override bool GetHitTest ( Vector point )
        {
            Vector[] points = this.CalculatePoints();
            bool result = false;
            // The point hits when IsIncludePoint accepts it for any segment of the zigzag.
            for ( int i = 0; i < points.Length - 1; i++ )
            {
                result |= this.IsIncludePoint ( point, points[i], points[i+1] );
            }
            return result;
        }
	}
}
