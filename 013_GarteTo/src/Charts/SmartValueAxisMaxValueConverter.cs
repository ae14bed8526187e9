/*
 * Supplies the standard values offered for an axis maximum, in this order: Auto, 100 percent and
 * 110 percent. All other conversion behaviour is inherited from SmartValueConverterBase.
 */
using System.ComponentModel;
using System.Collections;

using GarteTo.Framework.Serialization;

using GarteTo.Instrumentation.Model;
using GarteTo.Instrumentation.Model.Design;

namespace GarteTo.Charts
{
	internal class SmartValueAxisMaxValueConverter : SmartValueConverterBase
	{
		#region Public functions

		public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			ArrayList values = new ArrayList();
			values.Add(SmartValue.Auto); // Auto
			values.Add(new SmartValue(SmartValueKind.Percent, 100)); // 100%
			values.Add(new SmartValue(SmartValueKind.Percent, 110)); // 110%
			return new StandardValuesCollection(values);
		}
		#endregion
	}
}
