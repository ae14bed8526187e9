/*
 * Supplies the fixed set of choices a property grid offers for a smart value origin: the automatic
 * value, a zero constant and zero percent. A new list is built on every call, and the context
 * argument is never read.
 */
using System.ComponentModel;
using GarteTo.Framework;
using GarteTo.Framework.Model.Design;
using System.Collections;
using System.Runtime.InteropServices;

namespace GarteTo.Instrumentation.Model.Design
{
    /// <summary>
    /// For internal use only.
    /// </summary>
    [ComVisible(true)]
    [ExcludeDocumentation]
    public class SmartValueOriginConverter : SmartValueConverterBase
    {
        /// <summary>
        /// For internal use only.
        /// </summary>
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            ArrayList list = new ArrayList();
            list.Add(SmartValue.Auto);
            list.Add(new SmartValue(SmartValueKind.Constant, 0));
            list.Add(new SmartValue(SmartValueKind.Percent, 0));
            return new StandardValuesCollection(list);
        }
    }
}
