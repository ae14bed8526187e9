/*
 * Computes where the labels of a scale fall and which objects they show, for both discrete and
 * continuous scales. Divisions, Step and UseRoundValues set the spacing: with UseRoundValues on,
 * the step comes from ScaleElement.GetRoundLabelsStep and the origin is 0; otherwise Step and
 * Origin are used. GetLabelsCount gives how many labels there are, GetValueByIndex gives the scale
 * value of label i, and GetObjectByIndex gives the object that is formatted into text. The base
 * class ResetMeasure walks these methods to build its measured label list, capped at 500 entries.
 * Each property change calls Recalculate and then Invalidate, so layout is redone before
 * repainting.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

using System.Drawing.Design;


using GarteTo.Framework.Localization;
using GarteTo.Framework.Model;
using GarteTo.Framework.Text;
using GarteTo.Framework.Utilities;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Serialization;

using GarteTo.Instrumentation.Model;
using GarteTo.Instrumentation.Styles;
using GarteTo.Instrumentation.Model.Design;

namespace GarteTo.Instrumentation.Model
{
    /// <summary>
    /// ScaleLabels.
    /// </summary>
    [
    ToolboxImage(typeof(ScaleLabels)),
    ComVisible(true)
    ]
    public class ScaleLabels : ScaleLabelsBase
    {
        /// <summary>
        /// Backing field for Divisions; it stays positive because the setter ignores zero and
        /// negative values.
        /// </summary>
        int divisions = 10;
        /// <summary>
        /// Indicates how many intervals should be shown on the scale.
        /// </summary>
        [
        LocalizableDescription(
          "Instrumentation.Model.Description",
          "NumericLabels.Divisions",
          "Determines labels count on the scale.")
        ]
        [
        XSerializable
        ]
        [
        DefaultValue(10),
        Category("Geometry"),
        Calculable]
        public int Divisions
        {
            get
            {
                return divisions;
            }
            set
            {
                // Values of zero or below are dropped without an error, so the divisions by
                // Divisions in GetLabelsCount and GetLength never have a zero divisor from this
                // field.
                if (value > 0)
                {
                    if (divisions != value)
                    {
                        divisions = value;
                        Recalculate();
                        Invalidate();
                    }
                }
            }
        }

        /// <summary>
        /// Auto lets Divisions set the spacing, Constant is a step in scale units, and Percent is a
        /// share of the range or of the discrete value count.
        /// </summary>
        SmartValue step = SmartValue.Auto;
		/// <summary>
		/// Determines a step between two adjacent labels.
		/// </summary>
        [
        TypeConverter(typeof(GarteTo.Instrumentation.Model.Design.SmartValueStepConverter)),
        LocalizableDescription(
          "Instrumentation.Model.Description",
          "NumericLabels.Step",
          "Determines interval between labels.")
        ]
        [XSerializable]
        [Category("Behaviour")]
        [DefaultValue(typeof(SmartValue), "Auto")]
        public SmartValue Step
        {
            get 
            { 
                return step; 
            }
            set 
            {
                if (step != value) {
                    // A zero Constant or Percent step would give zero spacing and a zero divisor
                    // in GetLabelsCount, so it throws; for Auto the value is not used.
                    if (value.Value == 0 && value.Kind != SmartValueKind.Auto)
                    {
                        throw GarteTo.Framework.ExceptionBuilder.ArgumentZero("Step");
                    }
                    step = value; 
                    Recalculate();
                    Invalidate();
                }
            }
        }

        bool useRoundValues;
        /// <summary>
        /// Indicates round or not min and max value for scale
        /// </summary>
        [
        Category("Behaviour")
        ]
        [
        XSerializable
        ]
        [
        DefaultValue(false)
        ]
        public bool UseRoundValues
        {
            get
            {
                return useRoundValues;
            }

            set
            {
                // Reads through the getter, which returns the field unchanged.
                if (UseRoundValues != value)
                {
                    useRoundValues = value;
                    this.Recalculate();
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Returns string label for object by index
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public virtual string GetLabel(int index)
        {
            // GetTextLabel applies Formula and then Format to the object; a null object gives an
            // empty string.
            object obj = GetObjectByIndex(index);
            return GetTextLabel(obj);
        }
        
        /// <summary>
        /// Implements acquiring label object by index
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public override object GetObjectByIndex(int index)
        { 
            object obj = null;
            IScale scale = Scale;
            if (scale != null && scale.IsDiscrete)
            {
                // Example: Constant 2.5 gives stepSize 3, so index 4 maps to discrete value 12;
                // Percent 25 on 10 discrete values gives ceil(2.5) = 3.
                SmartValue step = UseRoundValues ?
                    (SmartValue)ScaleElement.GetRoundLabelsStep(scale.Maximum, scale.Minimum, Divisions) :
                    Step;
                // Auto leaves stepSize at 1, so every discrete value gets a label.
                int stepSize = 1;
                if (scale.IsDiscrete)
                {
                    switch (step.Kind)
                    {
                        case SmartValueKind.Constant:
                            stepSize = (int)Math.Ceiling(Math.Abs(step.Value));
                            break;
                        case SmartValueKind.Percent:
                            stepSize = (int)Math.Ceiling(scale.GetDiscreteValuesCount() * Math.Abs(step.Value) / 100);
                            break;
                    }
                }
                obj = scale.GetDiscreteValue(index * stepSize);
            }
            else
            {
                // Continuous scales and a null scale fall back to the numeric value, boxed; with
                // no scale that value is 0.
                obj =  GetValueByIndex(index);
            }
            return obj;
        }

        /// <summary>
        /// Implements acquiring labels count
        /// </summary>
        /// <returns></returns>
        public override int GetLabelsCount()
        {
            int result = 0;
            IScale scale = Scale;
            // With no scale, the count is just Divisions.
            if( scale == null )
                return divisions;
            
            if (scale.IsDiscrete)
            { 
                result = scale.GetDiscreteValuesCount();
                if (result == 0)
                    return result;
                SmartValue step = UseRoundValues ?
                    (SmartValue)ScaleElement.GetRoundLabelsStep(scale.Maximum, scale.Minimum, Divisions) :
                    Step;
                SmartValueKind isd = step.Kind;
                switch (isd)
                {
                    case (SmartValueKind.Constant):
                        // Uses the same stepSize as GetObjectByIndex: 10 values with Constant 3
                        // give ceil(10/3) = 4 labels, at discrete indexes 0, 3, 6 and 9.
                        result = (int)Math.Ceiling(result / Math.Ceiling(Math.Abs(step.Value)));
                        break;
                    case (SmartValueKind.Percent):
                        // 10 values at 25 percent give stepSize ceil(2.5) = 3, so ceil(10/3) = 4
                        // labels.
                        result = (int)Math.Ceiling(
                            result / Math.Ceiling(result * Math.Abs(step.Value) / 100));
                        break;
                }
                return result;
            }

            SmartValue roundValue = UseRoundValues ?
                    (SmartValue)ScaleElement.GetRoundLabelsStep(scale.Maximum, scale.Minimum, Divisions) :
                    Step;

            // Round values are laid out from origin 0, matching the start value GetValueByIndex
            // uses.
            SmartValue origin = UseRoundValues ?
                (SmartValue)0.0 :
                Origin;

            SmartValueKind kind = roundValue.Kind;
            switch (kind)
            {
                case SmartValueKind.Auto:
                    double delta = (scale.Maximum - scale.Minimum) / Divisions;
                    // A range of 0..100 with 10 divisions gives delta 10; if the first label sits
                    // at the minimum, the far end also gets a label, giving 11, otherwise 10.
                    if (GetStartValue(delta) > scale.Minimum)
                        result = Divisions;
                    else
                        result = Divisions + 1;
                    break;
                case SmartValueKind.Constant:
                    // Counts labels from the start value up to Maximum: start 0, Maximum 100 and
                    // step 30 give floor(3.33) + 1 = 4 labels, at 0, 30, 60 and 90.
                    result = (int)Math.Floor((scale.Maximum - ScaleElement.GetStartValue(scale, origin, roundValue.Value)) / Math.Abs(roundValue.Value)) + 1;
                    break;
                case SmartValueKind.Percent:
                    // The percent becomes a length in scale units: 20 percent of 0..100 is 20, so
                    // floor(100/20) + 1 = 6 labels from start 0.
                    double len = (scale.Maximum - scale.Minimum) / 100 *
                        Math.Abs(roundValue.Value);
                    result = (int)Math.Floor((scale.Maximum - ScaleElement.GetStartValue(scale, origin, len)) / len) + 1;
                    break;
            }
            return result;
        }
        
        /// <summary>
        /// Implements acquiring value by index
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public override double GetValueByIndex(int index)
        {
            double result = 0;
            IScale scale = Scale;
            if (scale != null)
            { 
                if (scale.IsDiscrete)
                {
                    // Discrete values go through the label object, so their spacing matches
                    // GetObjectByIndex; that method only calls back here for non-discrete or
                    // missing scales, so the two never loop.
                    object obj = GetObjectByIndex(index);
                    result = scale.FromRealValue(obj);
                }
                else
                {

                    double length = GetLength();
                    double f = UseRoundValues ?
                        ScaleElement.GetStartValue(scale, (SmartValue)0.0, length) :
                        GetStartValue(length);
                    // Labels are evenly spaced from the start value: length 20, start 0 and index
                    // 3 give 60.
                    result = (double)index * length + f;
                }
            }
            return result;
        }

        /// <summary>
        /// More accurate length
        /// </summary>
        /// <returns></returns>

        private double GetLength()
        {
            double length = 0;
            IScale scale = Scale;
            if (scale == null)
                return 0;

            // Returns the spacing between continuous labels in scale units, using the same
            // per-kind spacing that GetLabelsCount uses; with no scale it returns 0.
            if (UseRoundValues)
            { 
                length = ScaleElement.GetRoundLabelsStep(scale.Maximum, scale.Minimum, Divisions);
            }
            else
            {
                switch (Step.Kind)
                {
                    case SmartValueKind.Auto:
                        length = (scale.Maximum - scale.Minimum) / Divisions;
                        break;
                    case SmartValueKind.Constant:
                        // UseRoundValues is false in this branch, so this choice always resolves
                        // to Step.
                        SmartValue roundValue = UseRoundValues ?
                           (SmartValue)ScaleElement.GetRoundLabelsStep(scale.Maximum, scale.Minimum, Divisions) :
                            Step;
                        length = Math.Abs(roundValue.Value);
                        break;
                    case SmartValueKind.Percent:
                        // With Auto excluded, an Auto step leaves length at its Auto value only
                        // through the case above, so every kind yields a positive spacing when the
                        // range is positive.
                        length = (scale.Maximum - scale.Minimum) * Math.Abs(Step.Value) / 100;
                        break;
                }
            }
            return length;
        }

		/// <summary>
		/// Gets a bounding box of the element.
		/// </summary>
		/// <returns>
		/// The bounding box of the element.
		/// </returns>
        public override VectorRectangle GetBoundedBox() 
        {
            IScale scale = Scale;
            if (scale != null)
            {
                // Builds a square of side 2 * Distance centred on the point for the scale minimum
                // at distance 0; SetStartDistance sets Distance to the start distance plus half
                // the label size.
                Vector p = Scale.ValueToPoint(Scale.Minimum, 0);
                return new VectorRectangle(p.X - Distance, p.Y - Distance, (double)2 * Distance, (double)2 * Distance);
            }
            return VectorRectangle.Empty;
        }
    }
}
