using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using GarteTo.Framework.Utilities;

namespace GarteTo.Framework.Drawing.Design
{
	/// <summary>
	/// Shows the line's picture instead of the line style name.
	/// </summary>
	internal class BorderLineEditor : UITypeEditor
	{
		/// <summary>
		/// Overridden to indicate that the <see cref="PaintValue"/> method is supported.
		/// </summary>
		/// <param name="context">A System.ComponentModel.ITypeDescriptorContext that can be used to gain additional context information.</param>
		/// <returns>It always returns <c>true</c>.</returns>
		public override bool GetPaintValueSupported(System.ComponentModel.ITypeDescriptorContext context)
		{
			return true;
		}
		
		/// <summary>
		/// Paints an indicative representation of the border into the provided context.
		/// </summary>
		/// <param name="e">The <see cref="PaintValueEventArgs"/> containing all the information to paint.</param>
		public override void PaintValue(System.Drawing.Design.PaintValueEventArgs e)
		{
			// The line is drawn across the middle of the preview cell. For example, Top 2 and
			// Height 16 give y = 10.
			Rectangle r = e.Bounds;

			// The value must be a BorderLine, or the cast throws.
			BorderLine bl = (BorderLine)e.Value;
			using (Pen pen = bl.CreatePen(Unit.Point, r.Height))
			{
				// When no pen is created, the preview cell is left empty.
				if(pen!=null)
				{
					int y = r.Top + r.Height/2;
					e.Graphics.DrawLine(pen, r.Left, y, r.Right, y);
				}
			}
		}
	}
}
