using System;
using System.Xml.Serialization;

using GarteTo.Framework.Serialization;
using GarteTo.Framework.Drawing;

using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Design;


namespace GarteTo.Reporting.DOM
{
	/// <summary>
	/// Container Control is used for storing and rendering multiple objects.
	/// It is used as the base class for Section and Region.
	/// </summary>
	/// <seealso cref="Section">Section Class</seealso>
	/// <seealso cref="Region">Region Class</seealso>
	public class ContainerControl : ReportControl, IContainerControl
	{
		private ReportControlCollection controls;
		
		/// <summary>
		/// Initilizes a new instance of the ContainerControl class.
		/// </summary>
		public ContainerControl():base()
		{
			this.controls = new ReportControlCollection(this); 
		}

		/// <summary>
		/// Returns collection of controls, which are contained within container.
		/// </summary>
		[XSerializable]
		[System.ComponentModel.Browsable(false)]
		public ReportControlCollection Controls
		{
			get { return this.controls; }
		}
		
		
		/// Paints the control and all child controls.
		protected override void OnPaint(PaintArguments args)
		{
			Graphics g = args.Graphics;

			//Enumarting all child controls   
			foreach (ReportControl child in this.Controls )
			{
				// Each child gets its own graphics container, so the unit and translation set for
				// it are undone before the next child.
				GraphicsContainer graphicsContainer = g.BeginContainer();

				g.PageUnit = GraphicsUnit.Document;
				
				PointF initialPoint = child.Location;
				g.TranslateTransform(initialPoint.X, initialPoint.Y);
				
				// The clip is shifted by the same offset as the transform so it stays in the
				// child's local coordinates, e.g. clip X 100 with the child at X 40 becomes 60.
				RectangleF newClip = args.Clip;
				newClip.X -= initialPoint.X;
				newClip.Y -= initialPoint.Y;
				
				child.Paint( new PaintArguments(g, newClip, args.ShowBounds) );
				
				g.EndContainer(graphicsContainer);
			}
		}

				
		
		/// Returns the deepest child control at specified point.
		public override ReportControl ControlAt(PointF point)
		{
			if (this.Bounds.Contains(point))
			{
				PointF child_point = new PointF(
					(float)(point.X - this.Location.X),
					(float)(point.Y - this.Location.Y)
					);
				
				// Walks from last to first because children are painted in collection order, so
				// the last one painted is on top and wins the hit test.
				for ( int i = Controls.Count - 1; i >= 0 ; i--)
				{
					ReportControl control = Controls[i];
					ReportControl childControl = control.ControlAt(child_point);
					if (childControl != null)
						return childControl;
				}

				return this; //bounds only
			}
			return null;
		}

		/// <summary>
		/// Returns the control with specified name.
		/// </summary>
		/// <param name="controlName">control's name to find</param>
		/// <returns>The reference to the control with specified name if found; otherwise, a null reference.</returns>
		public override ReportControl ControlByName(string controlName)
		{
			if (this.Name == controlName)
				return this;

			foreach (ReportControl child in this.Controls)
			{
				ReportControl childControl = child.ControlByName(controlName);
				if (childControl != null)
					return childControl;
			}
			return null;
		}
		
		
		/// Returns true if c can be a child of the current control.
		public virtual bool IsValidChild(ReportControl c)
		{
			return true;
		}

		/// Finds parent for ReportControl
		public override IContainerControl FindParent(ReportControl c)
		{
			// Returns null when the control's page location is outside this container, so the
			// caller can try siblings; nested containers are asked first so the deepest match
			// wins.
			if(PageBounds.Contains(c.PageLocation))
			{
				//find parent child element
				for (int i = Controls.Count - 1; i >= 0 ; i--)
				{
					ReportControl control = Controls[i];
					IContainerControl parent = control.FindParent(c);
					if (parent != null)
						return parent;
				}
				return this;
			}
			return null;
		}
	}
}
