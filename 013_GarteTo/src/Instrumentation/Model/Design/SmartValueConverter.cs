/*
 * Overrides the suggested-value list with the same four SmartValue entries the base converter
 * already returns (Auto, constant 0, 0 percent and 100 percent); all conversion logic comes from
 * SmartValueConverterBase.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections;
using GarteTo.Framework.Model.Design;
using GarteTo.Framework.Licensing;

namespace GarteTo.Instrumentation.Model.Design
{
	/// <exclude />
	[GarteTo.Framework.ExcludeDocumentation]
	[System.Runtime.InteropServices.ComVisible(true)]
	public class SmartValueConverter: SmartValueConverterBase
	{
		/// <exclude />
		public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			ArrayList values = new ArrayList();
			values.Add(SmartValue.Auto);
			values.Add(new SmartValue(SmartValueKind.Constant, 0));
			values.Add(new SmartValue(SmartValueKind.Percent, 0));
			values.Add(new SmartValue(SmartValueKind.Percent, 100));
			return new TypeConverter.StandardValuesCollection(values);
		}

	}
}
