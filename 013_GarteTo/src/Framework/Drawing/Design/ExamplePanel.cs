/*
 * A panel that paints only through its own handlers, double-buffered, redrawn on every resize,
 * able to take a transparent back color and never given focus. Dispose releases the components
 * container only when called with disposing true.
 */
using System.Drawing.Design;

using System.Windows.Forms;

using System.Drawing.Imaging;

using System.ComponentModel;



namespace GarteTo.Framework.Drawing.Design

{
	[ToolboxItem(false)]

	[ExcludeDocumentation]

	[System.Runtime.InteropServices.ComVisible(true)]

	public class ExamplePanel : Panel

	{

		private System.ComponentModel.IContainer components = null;



		protected override void Dispose( bool disposing )

		{

			if( disposing && components != null )

			{

				components.Dispose();

			}

			base.Dispose( disposing );

		}

		

		
		public ExamplePanel()

		{
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.DoubleBuffer, true);
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.ResizeRedraw, true);
			SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			SetStyle(ControlStyles.Selectable, false);
		}
	}

}
