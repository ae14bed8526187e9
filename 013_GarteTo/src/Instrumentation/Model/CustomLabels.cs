using System;
using System.ComponentModel;

using GarteTo.Framework;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Localization;
using GarteTo.Framework.Model;
using GarteTo.Framework.Serialization;

namespace GarteTo.Instrumentation.Model
{
    /// <summary>
    /// Specialized scale labels which managing text drawing depends on Labels.
    /// </summary>
    [ToolboxImage(typeof(CustomLabels))]
	[System.Runtime.InteropServices.ComVisible(true)]
	public class CustomLabels : ScaleLabelsBase
	{
        /// <summary>
        /// Constructs the CustomLabels instance.
        /// </summary>
        public CustomLabels()
		{
			// Any change to the label collection re-lays out and repaints the element.
			labels.CollectionChanged += new TextItemCollection.CollectionChangedEventHandler(LabelsCollectionChanged);
        }
		
		private TextItemCollection labels = new TextItemCollection();

        /// <summary>
        /// Gets the collection of labels.
        /// </summary>
        [LocalizableDescription("Instrumentation.Model.Description", "CustomLabels.Labels", "The Label values collection. ")]
        [Category("Data")]
        [XSerializable]
        public TextItemCollection Labels
		{
			get { return labels; }
        }

        /// <summary>
        /// Returns count of labels, operated by this class instance.
        /// </summary>
        /// <returns><see cref="Labels">Labels</see> count.</returns>
        public override int GetLabelsCount()
        {
            return Labels.Count;
        }

        /// <summary>
        /// Returns Text from the specific Label.
        /// </summary>
        /// <param name="index">Value of the drawing Label index.</param>
        /// <exception cref="IndexOutOfRangeException"><i>index</i> parameter value is negative or greater or equal the <see cref="Labels">Labels</see> count.</exception>
        public override object GetObjectByIndex(int index)
        {
            // Empty or null text falls back to the label's numeric value, so the label shows its
            // position on the scale.
            string text = labels[index].Text;
            if (text == null || text.Length == 0)
                return GetValueByIndex(index);
            else
                return text;
        }

        /// <summary>
        /// Returns value of the specific Label.
        /// </summary>
        /// <param name="index">Value of the drawing Label index.</param>
        /// <exception cref="IndexOutOfRangeException"><i>index</i> parameter value is negative or greater or equal the <see cref="Labels">Labels</see> count.</exception>
        public override double GetValueByIndex(int index)
        {
            TextItem label = labels[index];
            SmartValue labelValue = labels[index].Value;
            double valueToReturn = 0;

            switch (labelValue.Kind)
            {
                case SmartValueKind.Constant:
                    valueToReturn = labelValue.Value;
                    break;

                case SmartValueKind.Percent:
                    if (Scale != null)
                        valueToReturn = Scale.PercentToValue(labelValue.Value / 100);
                    break;

                case SmartValueKind.Auto:
                    bool lookForMinimum = false;

                    // Labels are treated as starting at the scale minimum when Origin is Auto, 0
                    // percent, or a constant equal to Scale.Minimum.
                    if( Origin.Kind == SmartValueKind.Auto || 
                        (Origin.Kind == SmartValueKind.Percent && Origin.Value == 0.0) )
                        lookForMinimum = true;
                    else if(Scale != null && Origin.Kind == SmartValueKind.Constant && Origin.Value == Scale.Minimum)
                        lookForMinimum = true;

                    //define labels step, depend on the specified labels number
                    int labelsCount = GetAutoLabelsCount();
                    //the final labels count will consider the minimum condtion
                    int labelsCountCorrected = labelsCount;
                    // When labels start at the minimum, N labels span N-1 intervals so that one
                    // sits at each end. For 5 auto labels on a range of 100, the step is 100 / 4 =
                    // 25, otherwise 100 / 5 = 20. The count > 1 guard keeps a lone label from
                    // dividing by zero.
                    if(labelsCountCorrected > 1)
                        if(lookForMinimum)
                            labelsCountCorrected --;

                    // determine the auto label location.
                    IScale scale = Scale;
                    if(scale != null)
                    {
                        // A single auto label with auto origin is centred: fraction 0.5, which is
                        // 50 on a 0 to 100 scale.
                        if (Origin.Kind == SmartValueKind.Auto && labelsCount == 1)
                        {
                            valueToReturn = scale.PercentToValue(0.5);
                        }
                        else
                        {
                            double range = scale.Maximum - scale.Minimum;
                            int autoLabelIndex = GetAutoLabelIndex(label);
                            // The slot counts only Auto labels before this one, so Constant and
                            // Percent labels in between take no slot.
                            valueToReturn = GetStartValue(range) + range / labelsCountCorrected * autoLabelIndex;
                        }
                    }
                    break;
            }
            return valueToReturn;
        }

        private int GetAutoLabelsCount()
        {
            int autoLabelsCount = 0;
            foreach(TextItem anItem in Labels)
                if(anItem.Value.Kind == SmartValueKind.Auto)
                    autoLabelsCount ++;
            return autoLabelsCount;
        }

        /// <summary>
        /// Returns this label's position among Auto labels only, or -1 if it is not in Labels. For
        /// kinds [Auto, Constant, Auto], the third label gets 1.
        /// </summary>
        private int GetAutoLabelIndex(TextItem label)
        {
            int autoLabelIndex = 0;
            if(label == null || !Labels.Contains(label))
                return -1;
            for(int i = Labels.IndexOf(label), j = 0; j < i; j ++)
                if(Labels[j].Value.Kind == SmartValueKind.Auto)
                    autoLabelIndex ++;
            return autoLabelIndex;
        }

        private void LabelsCollectionChanged(TextItem textItem)
        {
            Recalculate();
            Invalidate();
		}
	}
}
