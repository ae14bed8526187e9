using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.ComponentModel.Design.Serialization;
using GarteTo.Framework;
using GarteTo.Framework.Serialization;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Model;
using GarteTo.Framework.Model.Viewing;
using View = GarteTo.Framework.Model.Viewing.View;
using GarteTo.Framework.Model.Design;
using GarteTo.Instrumentation.Model.Drawing;

namespace GarteTo.Instrumentation.Model.Design
{
	/// <summary>
	/// Represents a designer of drawing group.
	/// </summary>
	[ExcludeDocumentation]
	[ComVisible(true)]
	public class CompositeDesigner : InstrumentationElementDesigner
	{
		/// <summary>
		/// Gets the composite.
		/// </summary>
		public Composite Composite
		{
			get { return Element as Composite; }
		}

		/// <summary>
		/// Sets the new name.
		/// </summary>
		public override void SetNewName()
		{
			// The group is renamed first, then each child. Children whose designer is not an
			// InstrumentationElementDesigner are skipped.
			base.SetNewName();
			IElementDesignerHost host = (IElementDesignerHost)GetService(typeof(IElementDesignerHost));
			if (host != null)
			{
				foreach (Element element in Composite.Elements)
				{
					InstrumentationElementDesigner designer = host.GetDesigner(element) as InstrumentationElementDesigner;
					if (designer != null)
					{
						designer.SetNewName();
					}
				}
			}
		}
		#region Ctor
		public CompositeDesigner()
		{
		}
		#endregion

		/// <summary>
		/// Gets the start point.
		/// </summary>
		protected virtual Vector GetStartPoint()
		{
			// Normalising the box first keeps the corner at the true bottom-right even if the box
			// has negative width or height.
			VectorRectangle rect = Element.GetBoundedBox();
			return rect.GetPositiveRectangle().BottomRight;
		}

		/// <summary>
		/// Paintss the specified args.
		/// </summary>
		/// <param name="args">The paint args.</param>
		/// <param name="view">The view.</param>
		/// <param name="highlight">if set to <c>true</c> [highlight].</param>
		public override void Paint(PaintArguments args, View view, bool highlight)
		{
			base.Paint(args, view, highlight);
			IElementDesignerHost host = (IElementDesignerHost)GetService(typeof(IElementDesignerHost));
			if (host != null)
			{
				// Children are painted after the group itself and are never highlighted, even when
				// the group is.
				foreach (Element element in Composite.Elements)
				{
					InstrumentationElementDesigner designer = host.GetDesigner(element) as InstrumentationElementDesigner;
					designer.Paint(args, view, false);
				}
			}
		}
	}
}
