/*
 * One entry of a color scale: a Color paired with a double Portion, both marked for serialization,
 * defaulting to black at portion 0. Clone is reachable only through ICloneable and copies both
 * values into a new section. ToString joins them as Value = portion : color.
 */
using System;
using System.Drawing;

namespace GarteTo.Instrumentation.Model.Drawing
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public class ColorSection : ICloneable
    {
        private double portion = 0;
        private Color color = Color.Black;

        public ColorSection()
        {
        }

        public ColorSection(Color color, double portion)
        {
            Color = color;
            Portion = portion;
        }

        [GarteTo.Framework.Serialization.XSerializable()]
        public Color Color
        {
            get { return color; }
            set { color = value; }
        }

        [GarteTo.Framework.Serialization.XSerializable()]
        public double Portion
        {
            get { return portion; }
            set { portion = value; }
        }

        #region ICloneable Members

        object ICloneable.Clone()
        {
            return new ColorSection(Color, Portion);
        }

        public override string ToString()
        {
            return "Value = " + Portion.ToString() + " : " + Color.ToString();
        }
        #endregion
    }
}
