/*
 * Designer for sliders that accepts any composite element as a parent: IsValidParent returns true
 * for every argument without looking at it.
 */
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;

using GarteTo.Framework;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Geometry;
using GarteTo.Framework.Model;

using GarteTo.Framework.Model.Design;

namespace GarteTo.Instrumentation.Model.Design
{
    [ExcludeDocumentation]
    [System.Runtime.InteropServices.ComVisible(true)]
	public class SliderDesigner : InstrumentationElementDesigner
	{
		public override bool IsValidParent(ICompositeElement parent)
		{
			return true;
		}
	}
}
