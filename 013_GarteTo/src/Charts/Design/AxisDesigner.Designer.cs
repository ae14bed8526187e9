using System.Runtime.InteropServices;

using GarteTo.Framework;
using GarteTo.Framework.Model;
using GarteTo.Instrumentation.Model.Design;
using System.Drawing.Design;

namespace GarteTo.Charts.Design
{
	/// <exclude/>
	[ComVisible(true)]
	[ExcludeDocumentation]
	public class AxisDesigner : CompositeDesigner
	{
		public Axis Axis
		{
			get { return this.Element as Axis; }
		}
		
		public override bool IsValidParent(ICompositeElement parent)
		{
			if (parent is ChartArea)
				return true;
			return false;
		}

		public override void InitNew()
		{
			base.InitNew();
		}
	}
}
