/*
 * Subclass of ScaleElementDesigner that adds no behavior, only a public parameterless constructor,
 * and is marked visible to COM and excluded from documentation.
 */
using System.Runtime.InteropServices;

using GarteTo.Framework;
using GarteTo.Framework.Model.Design;

namespace GarteTo.Instrumentation.Model.Design
{
    [ExcludeDocumentation]
    [ComVisible(true)]
    public class ScaleLabelsBaseDesigner : GarteTo.Instrumentation.Model.Design.ScaleElementDesigner
    {
        public ScaleLabelsBaseDesigner()
            : base()
        {
        }
    }
}
