using System.ComponentModel;
using System.Runtime.InteropServices;
using GarteTo.Framework;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Localization;
using GarteTo.Framework.Serialization;
using GarteTo.Instrumentation.Model;

namespace GarteTo.Charts
{
	/// <summary>
	/// A chart composite that takes a rectangle, given by Center and Size as SimpleRectangleElement does.
	/// </summary>
	[ComVisible(true)]
	[Designer(typeof(GarteTo.Charts.Design.RectangleCompositeDesigner), typeof(GarteTo.Framework.Model.Design.ElementDesigner))]
	public abstract class RectangleComposite : ChartComposite
	{
		private Vector center;
		private Vector size;

		[Calculable]
		[Category("Geometry")]
		[XSerializable]
		[ControlPoint(PointMode.Move, true)]
		[LocalizableDescription("Instrumentation.Model.Description", "RectangleElement.Center", "Determines center point of the element.")]
		public Vector Center
		{
			get { return center; }
			set
			{
				if (center != value)
				{
					center = value;
					OnBoundsChanged();
					this.Recalculate();
					this.Invalidate();
				}
			}
		}

		[Calculable]
		[Category("Geometry")]
		[XSerializable]
		[LocalizableDescription("Instrumentation.Model.Description", "RectangleElement.Size", "The size of the element.")]
		public Vector Size
		{
			get { return size; }
			set
			{
				if (size != value)
				{
					size = value;
					OnBoundsChanged();
					this.Recalculate();
					this.Invalidate();
				}
			}
		}

		[Browsable(false)]
		public VectorRectangle Bounds
		{
			get { return new VectorRectangle(Center - Size / 2, Size).GetPositiveRectangle(); }
			set
			{
				Center = value.Location + value.Size / 2;
				Size = value.Size;
			}
		}

		protected virtual void OnBoundsChanged()
		{
		}

		public override bool GetHitTest(Vector point)
		{
			return Bounds.Contains(point);
		}

		public override VectorRectangle GetBoundedBox()
		{
			return Bounds;
		}
	}
}
