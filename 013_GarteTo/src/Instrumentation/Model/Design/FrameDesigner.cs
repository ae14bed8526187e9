using System.Runtime.InteropServices;
using System.Drawing;
using GarteTo.Framework;

namespace GarteTo.Instrumentation.Model.Design
{
	/// <summary>
	/// An element designer for <see cref="Frame"/>.
	/// </summary>
	[ExcludeDocumentation,
	ComVisible(true)]
	public class FrameDesigner : SpecificRecangleDesigner
	{
		private Frame Frame
		{
			get{return Element as Frame;}
		}

		/// <summary>
		/// Creates a new element instance.
		/// </summary>
		public override void InitNew()
		{
			// The base defaults are applied first, so the raised bevel and the transparent inner
			// and outer colours set here take precedence.
			base.InitNew ();

			this.Frame.BevelStyle = BevelStyle.FrameRaised;
			this.Frame.InnerColor = Color.Transparent;
			this.Frame.OuterColor = Color.Transparent;
		}
	}
}
