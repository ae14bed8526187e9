/*
 * Type converter that offers a fixed list of step choices for a SmartValue property: Auto, then
 * constant steps 1, 2 and 5, then percent steps 1, 5 and 10, in that order. A new list is built on
 * every call and the context is not used.
 */
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;

using GarteTo.Framework;
using GarteTo.Framework.Model.Design;

namespace GarteTo.Instrumentation.Model.Design
{
    [ExcludeDocumentation]
    [System.Runtime.InteropServices.ComVisible(true)]
	public class SmartValueStepConverter : SmartValueConverterBase
	{
		public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			ArrayList list = new ArrayList();        

			list.Add(SmartValue.Auto);
			list.Add(new SmartValue(SmartValueKind.Constant, 1));
			list.Add(new SmartValue(SmartValueKind.Constant, 2));
			list.Add(new SmartValue(SmartValueKind.Constant, 5));
			list.Add(new SmartValue(SmartValueKind.Percent, 1));
			list.Add(new SmartValue(SmartValueKind.Percent, 5));
			list.Add(new SmartValue(SmartValueKind.Percent, 10));

			return new TypeConverter.StandardValuesCollection(list);
		}
	}
}
