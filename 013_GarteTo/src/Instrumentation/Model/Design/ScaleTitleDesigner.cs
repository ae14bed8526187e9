using System.Runtime.InteropServices;
using GarteTo.Framework;

namespace GarteTo.Instrumentation.Model.Design
{
	/// <summary>
	/// An element designer for <see cref="ScaleTitle"/>.
	/// </summary>
	[ExcludeDocumentation,
	ComVisible(true)]
	public class ScaleTitleDesigner : InstrumentationElementDesigner
	{
		/// <summary>
		/// Creates a new element instance.
		/// </summary>
		public override void InitNew()
		{
			base.InitNew ();

			// Only a ScaleTitle gets the placeholder text. Other element types keep what the base
			// designer set.
			ScaleTitle title = this.Element as ScaleTitle;
			if (title != null)
				title.Text = "ScaleTitle";
		}
	}
}
