using System;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Localization;
using GarteTo.Framework.Model;
using GarteTo.Framework.Model.Design;
using System.ComponentModel;
using GarteTo.Framework.Serialization;
using GarteTo.Instrumentation.Model.Design;

namespace GarteTo.Instrumentation.Model
{
	/// <summary>
	/// Represents a base class that allow to present the graphical image 
	/// of the arrow and allow self docking.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public abstract class DockableTrajectoryBase : Composite, ITrajectory
	{
		#region fields

		private Margins margins = Margins.Empty;

		#endregion

		#region properties

		/// <summary>
		/// This property is not used, returns null
		/// </summary>
		[Browsable(false)]
		public new string Style
		{
			// Inherited members that play no part in a trajectory: hidden from the grid, returning
			// fixed values and discarding assignments.
			get { return null; }
			set { }
		}

		/// <summary>
		/// This property is not used, returns false
		/// </summary>
		[Browsable(false)]
		public new bool Smooth
		{
			get { return false; }
			set { }
		}

		/// <summary>
		/// This property is not used, returns null
		/// </summary>
		[Browsable(false)]
		public new Fill Fill
		{
			get { return null; }
			set { }
		}

		/// <summary>
		/// This property is not used, returns null
		/// </summary>
		[Browsable(false)]
		public new Stroke Stroke
		{
			get { return null; }
			set { }
		}

		/// <summary>
		/// Gets or sets the margins of this element.
		/// </summary>
		[DefaultValue(typeof(Margins), "0;0;0;0")]
		[Category("Geometry")]
		[LocalizableDescription("Instrumentation.Model.Description", "DockableTrajectoryBase.Margins", "Determines Trajectory margins.")]
		[XSerializable]
		public Margins Margins
		{
			get { return margins; }
			set
			{
				if (Margins != value)
				{
					margins = value;
					Recalculate();
					Invalidate();
				}
			}
		}

		#endregion

		#region methods

		/// <summary>
		/// Recalculate the element position.
		/// </summary>
		protected override void Calculate()
		{
			// Position runs first, so the base calculation and child elements work from the docked
			// centre and radius.
			RecalculatePosition();
			base.Calculate();
		}

		/// <summary>
		/// Return scale size at the dock direction.
		/// </summary>
		/// <param name="scale">Scale for calculate size.</param>
		/// <param name="dock">Direction.</param>
		/// <returns>Scale size at the dock direction.</returns>
		private double GetScaleSize(IScale scale, ScaleDocking dock)
		{
			// Centre-docked elements overlap on the track, so only the thickest one counts. Inside
			// and Outside elements stack, so their sizes plus padding are summed, and half the
			// thickest centre element is added because it straddles the track. For example,
			// outside sizes 8 and 4 with padding 2 each, plus a centre maximum of 6, give 12 + 4 +
			// 3 = 19.
			double result = 0;
			Composite composite = scale as Composite;
			if (composite != null)
			{
				switch (dock)
				{
					case ScaleDocking.Center:
						foreach (Element element in composite.Elements)
						{
							IScaleElement scaleElement = element as IScaleElement;
							if (scaleElement != null && scaleElement.Dock == ScaleDocking.Center && scaleElement.Visible)
							{
								result = Math.Max(result, scaleElement.GetSize());
							}
						}
						break;
					case ScaleDocking.Inside:
					case ScaleDocking.Outside:
						foreach (Element element in composite.Elements)
						{
							IScaleElement scaleElement = element as IScaleElement;
							if (scaleElement != null && scaleElement.Dock == dock && scaleElement.Visible)
							{
								result += scaleElement.GetSize() + scaleElement.Padding;
							}
						}
						// The recursion ends here, because the Center case never recurses.
						result += GetScaleSize(scale, ScaleDocking.Center) / 2;
						break;
					default:
						break;
				}
			}
			return result;
		}

		/// <summary>
		/// Returns the size of this trajectory with measurements in it at the dock direction.
		/// </summary>
		/// <returns>The size of this trajectory with measurements in it at the dock direction</returns>
		private double GetSize(ScaleDocking dock)
		{
			double result = 0;
			foreach (Element element in Elements)
			{
				IScale scale = element as IScale;
				if (scale != null)
				{
					// Scales share the same track, so the largest one decides the size. No scales
					// gives 0.
					result = Math.Max(result, GetScaleSize(scale, dock));
				}
			}
			return result;
		}

		/// <summary>
		/// Returns the inside size of this trajectory with measurements in it.
		/// </summary>
		/// <returns>The inside size of this trajectory with measurements in it</returns>
		protected double GetInsideSize()
		{
			return GetSize(ScaleDocking.Inside);
		}

		/// <summary>
		/// Returns the outside size of this trajectory with measurements in it.
		/// </summary>
		/// <returns>The outside size of this trajectory with measurements in it</returns>
		protected double GetOutsideSize()
		{
			return GetSize(ScaleDocking.Outside);
		}

		/// <summary>
		/// Returns the percentage of the radial coordinate of a point of trajectory.
		/// </summary>
		/// <param name="point">Specified point.</param>
		/// <returns>Returns the portion of the curve.</returns>
		public abstract double PointToPercent(Vector point);

		/// <summary>
		/// Returns the position of the corresponding portion of a curve with a given radius.
		/// </summary>
		/// <param name="portion">The portion of the curve.</param>
		/// <param name="radius">The radius of a spiral.</param>
		/// <returns>Returns a percentage radial coordinate of a point of trajectory.</returns>
		public abstract Vector PercentToPoint(double portion, double radius);

		#endregion

		#region abstract members

		/// <summary>
		/// Returns the start distance of this trajectory.
		/// </summary>
		public abstract double StartDistance
		{
			get;
		}

		/// <summary>
		/// Recalculate the element position.
		/// </summary>
		protected abstract void RecalculatePosition();

		#endregion
	}
}
