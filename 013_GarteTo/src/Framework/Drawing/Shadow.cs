/*
 * Describes a drop shadow as a fill pattern shifted horizontally and vertically, with attributes
 * that let the designer and the XSerializable serializer show and store the three values. Building
 * by value or from a prototype, cloning and equality all work on the same three fields: dx, dy and
 * fill.
 */
using System;
using System.Runtime.InteropServices;
using GarteTo.Framework.Localization;
using GarteTo.Framework.Serialization;
using GarteTo.Framework.Utilities;
using GarteTo.Framework.Drawing.Design;
using System.ComponentModel;

namespace GarteTo.Framework.Drawing
{
    [TypeConverter(typeof(GenericTypeConverter))]
    [ComVisible(true)]
    public class Shadow : Atom
	{
		private Fill fill;
		private double dx;
		private double dy;

		public Shadow()
		{
		}
        [DesignConstructor()]
        public Shadow(double dx, double dy, Fill fill)
        {
            this.dx = dx;
            this.dy = dy;
            this.fill = fill;

        }
        /// <summary>
        /// Copies the two offsets and the Fill reference, so the new shadow shares the prototype's
        /// Fill object rather than owning a copy. A null prototype throws NullReferenceException.
        /// </summary>
        public Shadow(Shadow prototype)
        {
            this.dx = prototype.DX;
            this.dy = prototype.DY;
            this.fill = prototype.Fill;
        }
		[XSerializable]
        [DefaultValue(null)]
        [LocalizableDescription("Framework.Desriptions",
            "Shadow.Fill", "Determines the pattern of the fill.")]
		public Fill Fill
		{
			get
			{
				return fill;
			}
			set
			{
				fill = value;
			}
		}
		[LocalizableDescription("Framework.Desriptions",
			 "Shadow.DX", "Indicates the horizontal shift of the shadow.")]
		[TypeConverter(typeof(GarteTo.Framework.Drawing.Design.MeasuredDoubleConverter))]
		[XSerializable]
		[DefaultValue(0.0)]
		public double DX
		{
			get
			{
				return dx;
			}
			set
			{
				if (dx!=value)
				{
					dx = value;
				}
			}
		}
		[TypeConverter(typeof(GarteTo.Framework.Drawing.Design.MeasuredDoubleConverter))]
        [DefaultValue(0.0)]
        [XSerializable]
        [LocalizableDescription("Framework.Desriptions",
            "Shadow.DY", "Indicates the vertical shift of the shadow.")]
		public double DY
		{
			get
			{
				return dy;
			}
			set
			{
				if (dy!=value)
				{
                    dy = value;
				}
			}
		}
        #region Overrides
        public override string ToString()
        {
            return GetType().Name;
        }
        /// <summary>
        /// Builds the copy through the copy constructor, so later changes to DX or DY on the clone
        /// leave the original alone, though both still point at one Fill.
        /// </summary>
        public override object Clone()
        {
            return new Shadow(this);
        }
        public override bool Equals(object obj)
        {
            // An exact type match is required, so an instance of a class derived from Shadow never
            // equals a plain Shadow, even with the same values.
            if ((obj == null) || (GetType() != obj.GetType()))
            {
                return false;
            }
            else
            { //compare all the fields
                // Offsets are compared exactly with ==, and two shadows whose fills are both null
                // count as equal. If only one fill is null the result is false, e.g. (2, 3, null)
                // against (2, 3, someFill).
                Shadow shadow = (Shadow)obj;
                return (
                    shadow.dx == dx &&
                    shadow.dy == dy &&
                    ((shadow.fill == null && fill == null) ||
                    (shadow.fill != null && shadow.fill.Equals(fill))                    
                    ));
            }
        }
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        #endregion
    }
}
