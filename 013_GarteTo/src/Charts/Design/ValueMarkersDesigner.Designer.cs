using System.Runtime.InteropServices;

using System.Drawing.Design;

using GarteTo.Framework;
using GarteTo.Framework.Drawing;
using GarteTo.Instrumentation.Model.Design;

namespace GarteTo.Charts.Design
{
	/// <exclude/>
	[ComVisible(true)]
	[ExcludeDocumentation]
	public class ValueMarkersDesigner : InstrumentationElementDesigner
	{
		public override void InitNew()
		{
			base.InitNew();
			ValueMarkers value = this.Element as ValueMarkers;
			value.Shape = new DiamondShape();
			value.Distance = 0;
		}
	}
}
