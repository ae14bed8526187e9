/*
 * Supplies the property editor's standard choices for a maximum-limit SmartValue: Auto, the
 * constant 100 and 100 percent. Everything else comes from SmartValueConverterBase.
 */
using System.Collections;
using System.ComponentModel;
using System.Runtime.InteropServices;
using GarteTo.Framework;

namespace GarteTo.Instrumentation.Model.Design
{
	[ExcludeDocumentation]
	[ComVisible(true)]
	public class SmartValueMaxLimitConverter: SmartValueConverterBase
	{
        /// <summary>
        /// For internal use only.
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            ArrayList values = new ArrayList();
            values.Add(SmartValue.Auto);
            // The constant and percent entries share the number 100 and differ only in Kind, which
            // SmartValue equality compares.
            values.Add(new SmartValue(SmartValueKind.Constant, 100F));
            values.Add(new SmartValue(SmartValueKind.Percent, 100F));
            return new StandardValuesCollection(values);
        }

	}
}
