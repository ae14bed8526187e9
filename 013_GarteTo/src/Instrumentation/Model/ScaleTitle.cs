using System;
using System.ComponentModel;

using GarteTo.Framework;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Localization;
using GarteTo.Framework.Model;
using GarteTo.Framework.Model.Design;
using GarteTo.Framework.Serialization;

namespace GarteTo.Instrumentation.Model
{
    /// <summary>
    /// Represents a specialized Scale label which managing the text drawing.
    /// </summary>
    [Designer(typeof(Design.ScaleTitleDesigner), typeof(ElementDesigner))]
    [ToolboxImage(typeof(ScaleTitle))]
	[System.Runtime.InteropServices.ComVisible(true)]
	public class ScaleTitle : ScaleLabelsBase
	{
        /// <summary>
        /// Returns count of labels, operated by this class instance.
        /// </summary>
        /// <returns>One</returns>
        public override int GetLabelsCount()
        {
            // A title is a single label, so index 0 is the only valid index in the methods below.
            return 1;
        }

        /// <summary>
        /// Returns Text of the <see cref="ScaleTitle"/>.
        /// </summary>
        /// <param name="index">The index of the drawing Label.</param>
        /// <exception cref="ArgumentOutOfRangeException"><i>index</i> parameter value is not zero.</exception>
        public override object GetObjectByIndex(int index)
        {
            if (index != 0)
                throw ExceptionBuilder.ArgumentOutOfRange("index");
            return text;
        }

        /// <summary>
        /// Returns value, at which this <see cref="ScaleTitle"/> is placed.
        /// </summary>
        /// <param name="index">The index of the drawing Label.</param>
        /// <exception cref="ArgumentOutOfRangeException"><i>index</i> parameter value is not zero.</exception>
        public override double GetValueByIndex(int index)
        {
            if (index != 0)
                throw ExceptionBuilder.ArgumentOutOfRange("index");
            
            // With no Scale, or an Origin kind not listed below, the title is placed at 0.
            double valueToReturn = 0;
            if(Scale != null)
            {
                switch (Origin.Kind)
                {
                    case SmartValueKind.Auto:
                        // Auto origin centres the title. For a scale from 0 to 100 this gives 50.
                        valueToReturn = (Scale.Minimum + Scale.Maximum) / 2;
                        break;
                    case SmartValueKind.Constant:
                        valueToReturn = Origin.Value;
                        break;
                    case SmartValueKind.Percent:
                        // Origin.Value is a percentage, but PercentToValue takes a fraction. For
                        // example, 25 becomes 0.25.
                        valueToReturn = Scale.PercentToValue(Origin.Value / 100);
                        break;
                }
            }
            return valueToReturn;
        }
		
		private string text = string.Empty;

        /// <summary>
        /// The text, displayed in this title.
        /// </summary>
        [LocalizableDescription("Instrumentation.Model.Description", "ScaleTitle.Text", "Determines text, displayed in this title.")]
        [Category("Geometry")]
        [DefaultValue("")]
        [XSerializable]
        public string Text
        {
            get { return text; }
            set
            {
                // Assigning the same text skips recalculation and repaint.
                if (text != value)
                {
                    text = value;
                    Recalculate();
                    Invalidate();
                }
            }
        }
    }
}
