using GarteTo.Framework;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Serialization;
using GarteTo.Framework.Utilities;
using GarteTo.Framework.Localization;
using System.Runtime.InteropServices;
using System.Drawing.Drawing2D;
using GarteTo.Framework.Model;
using GarteTo.Instrumentation.Model;

namespace GarteTo.Charts
{
	/// <summary>
	/// Represents an enhanced composite object that supports painting and transformations.
	/// </summary>
	[ComVisible(true)]
	public abstract class ChartComposite : Composite, IChartElement
	{
		#region IChartElement Members
		/// <summary>
		/// Draws this object.
		/// </summary>
		public abstract void PaintSelf(PaintArguments args);

		/// <summary>
		/// Returns default layer in which <see cref="PaintSelf"/> must be called.
		/// </summary>
		public abstract ChartLayer DefaultLayer { get; }

		/// <summary>
		/// Draws specified object layer.
		/// </summary>
		/// <param name="args">Paint arguments.</param>
		/// <param name="layer">Layer to paint.</param>
		public void PaintLayer(PaintArguments args, ChartLayer layer)
		{
			// Self is painted before the children, so on the same layer the children are drawn
			// over it.
			if (layer == DefaultLayer)
			{
				PaintSelf(args);
			}
			foreach (Element child in Elements)
			{
				// A hidden child is skipped with its whole subtree, on every layer.
				if (child.Visible == false)
					continue;

				IChartElement chartChild = child as IChartElement;

				if (chartChild != null)
				{
					chartChild.PaintLayer(args, layer);
					continue;
				}

				// Plain elements have no layers, so they are painted only once, in the pass for
				// this composite's default layer.
				if (layer == DefaultLayer)
				{
					child.Paint(args);
				}
			}
		}

		/// <summary>
		/// Returns child element of specified layer at the point specified.
		/// </summary>
		/// <param name="point">Child location.</param>
		/// <param name="layer">Layer to find child on.</param>
		/// <returns>
		///     <see langword="null"/>, if no element found at specified point; otherwise, the nested 
		///     <see cref="IElement"/> object.
		/// </returns>
		public GarteTo.Framework.Model.IElement GetElementAtLayer(Vector point, ChartLayer layer)
		{
			// When this composite is hidden, nothing under it can be hit, even if its children are
			// visible.
			if (Visible)
			{
				// Walks children from last to first, the reverse of paint order, so the element
				// drawn on top is the one hit first. A child's hit wins over this composite's own
				// hit test.
				for (int i = Elements.Count - 1; i >= 0; i--)
				{
					if (Elements[i].Visible == false)
						continue;
					
					IChartElement chartChild = Elements[i] as IChartElement;
					if (chartChild != null)
					{
						// A chart child is searched on every layer. A null result moves on to the
						// next sibling rather than falling through to the plain hit test below.
						IElement elem = chartChild.GetElementAtLayer(point, layer);

						if (elem != null)
						{
							return elem;
						}
						continue;
					}
					if (layer == DefaultLayer)
					{
						IElement elem = Elements[i].GetElementAt(point);
						if (elem != null)
						{
							return elem;
						}
					}
				}
				if (layer == DefaultLayer && GetHitTest(point))
				{
					return this;
				}
			}

			return null;
		}

		#endregion
	}
}
