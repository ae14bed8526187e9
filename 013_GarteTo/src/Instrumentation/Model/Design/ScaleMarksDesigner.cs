using System.Runtime.InteropServices;
using GarteTo.Framework;
using GarteTo.Framework.Drawing;

namespace GarteTo.Instrumentation.Model.Design
{
	/// <summary>
	/// An element designer for <see cref="ScaleMarks"/>.
	/// </summary>
	[ExcludeDocumentation,
	ComVisible(true)]
	public class ScaleMarksDesigner : ScaleElementDesigner
	{
		private ScaleMarks ScaleMarks
		{
			get { return this.Element as ScaleMarks; }
		}
		/// <summary>
		/// Creates a new element instance.
		/// </summary>
		public override void InitNew()
		{
			base.InitNew ();
			// This runs after base.InitNew, so the diamond shape replaces whatever shape the base
			// defaults assigned.
			this.ScaleMarks.Shape = new DiamondShape();
		}

	}
}
