/*
 * Supplies the standard values offered for an axis minimum, in this order: Auto, constant 0, 0
 * percent and -10 percent. The two zeros are different kinds of value. All other conversion
 * behaviour is inherited from SmartValueConverterBase.
 */
using System.ComponentModel;
using System.Collections;

using GarteTo.Framework.Serialization;

using GarteTo.Instrumentation.Model;
using GarteTo.Instrumentation.Model.Design;

namespace GarteTo.Charts
{
	internal class SmartValueAxisMinValueConverter : SmartValueConverterBase
	{
		#region Public functions

		public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			ArrayList values = new ArrayList();
			values.Add(SmartValue.Auto); // Auto
			values.Add(new SmartValue(SmartValueKind.Constant, 0)); // 0
			values.Add(new SmartValue(SmartValueKind.Percent, 0)); // 0%
			values.Add(new SmartValue(SmartValueKind.Percent, -10)); // -10%
			return new StandardValuesCollection(values);
		}
		#endregion
	}
}
