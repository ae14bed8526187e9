/*
 * A small round editor for an angle in degrees. It draws a dial with a red hand and a shaded pie
 * from 0 to the current angle. The user sets the angle by dragging or clicking with the left
 * button, or with the arrow keys. Every change goes through the Angle setter, which wraps the
 * value into [0, 360), then repaints and raises ValueChanged only when the stored value really
 * changes. Delta is the step size: mouse input is truncated to a multiple of it, and each arrow
 * key moves by it. Drawing and pointer handling both convert pixel geometry to internal units, so
 * the dial and the pointer share coordinates.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Design;

namespace GarteTo.Framework.Drawing.Design
{
	/// <summary>
	/// Control for editing an angle value.
	/// </summary>
	internal class AngleEditorControl : UserControl
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Kept in [0, 360) by the Angle setter; starts at 0.
		/// </summary>
		private double angle;
		/// <summary>
		/// Step in degrees used both for mouse snapping and for arrow-key steps; it is never
		/// negative.
		/// </summary>
		private double delta = 1;

		public double Angle
		{
			get
			{
				return angle;
			}
			set
			{
				double val = this.CalculateRoundedAngle(value);
				// The comparison is made after normalizing, so setting 370 while the angle is 10
				// neither repaints nor raises ValueChanged.
				if (angle != val)
				{
					angle = val;
					Invalidate();
					this.OnValueChanged(new EventArgs());
				}
			}
		}

		public double Delta
		{
			get
			{
				return delta;
			}
			set
			{
				// Zero is allowed: mouse input is then not snapped, while the arrow keys still
				// step by one degree.
				if (value < 0) throw ExceptionBuilder.ArgumentNegative("Delta");
				if (delta != value)
				{
					delta = value;
					Invalidate();
				}
			}
		}


		public AngleEditorControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Replaces the scale dimensions that InitializeComponent has just set.
			this.AutoScaleDimensions = new SizeF(6F, 6F);

			// User painting with double buffering and painting only in WM_PAINT avoids flicker,
			// and ResizeRedraw repaints the whole dial on every resize.
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle(ControlStyles.DoubleBuffer, true);
			this.SetStyle(ControlStyles.UserPaint, true);
			this.SetStyle(ControlStyles.ResizeRedraw, true);
			this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			this.SetStyle(ControlStyles.Selectable, false);
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// AngleEditorControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6, 13);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoScroll = true;
			this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.Margin = new Padding(3, 7, 3, 7);
			this.MaximumSize = new System.Drawing.Size(50, 50);
			this.MinimumSize = new System.Drawing.Size(40, 40);
			this.Name = "AngleEditorControl";
			this.Size = new System.Drawing.Size(40, 40);
			this.ResumeLayout(false);
		}
		#endregion

		private Vector GetConvertedVector(Vector vector)
		{
			return vector.ConvertUnits(Unit.Pixel, Unit.InternalUnit);
		}

		private double CalculateRoundedAngle(double angle)
		{
			// Integer truncation keeps the sign, so the remainder lies in (-360, 360) and a
			// negative one is shifted up. For example, 370 gives 10, -30 gives 330, -400 gives -40
			// and then 320, and 360 gives 0.
			double ret = angle - ((int)(angle / 360) * 360);
			if (ret < 0) ret = 360 + ret;
			return ret;
		}

		private Vector GetCenter()
		{
			return this.GetConvertedVector(new Vector(this.Bounds.Width / 2, this.Bounds.Height / 2));
		}

		private double GetRadius()
		{
			// 45% of the shorter side gives a circle that fits inside the control with a margin; a
			// 40-pixel control gives 18 pixels before conversion.
			return Unit.Convert(Math.Min(this.Bounds.Width, this.Bounds.Height), Unit.Pixel, Unit.InternalUnit) * 0.45;
		}

		#region events

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint (e);

			Graphics g = e.Graphics;
			VectorRectangle backgroundRect = new VectorRectangle(Vector.Empty, GetConvertedVector((Vector)this.Bounds.Size));
			GDIPlusStream streamProvider = new GDIPlusStream(g);
			streamProvider.SetSmoothMode(true);
			streamProvider.FillRectangle(this.BackColor, backgroundRect);

			Vector center = GetCenter();
			double radius = GetRadius();

			Stroke dotStroke = new SimpleStroke(LineStyle.Dot, Color.Black, 1);
			Stroke blackStroke = new SimpleStroke(LineStyle.Solid, Color.Black, 1);
			Stroke valueStroke = new SimpleStroke(LineStyle.Solid, Color.Red, 4);
			Vector radiusVector = new Vector(radius, radius);

			Fill facetFill = new SphericalFill(this.BackColor, System.Drawing.Color.DarkGray, 0);
			// The pie sweeps from 0 to the current angle, inside the square of side 2 * radius
			// centred on the dial.
			streamProvider.FillPie(facetFill, center - radiusVector, radiusVector * 2, 0, Angle);
			streamProvider.DrawCircle(blackStroke, center, radius);
			// These lines draw the dotted left half of the horizontal axis, the full dotted
			// vertical axis and a solid right half that marks 0 degrees.
			streamProvider.DrawLine(dotStroke, center - new Vector(radius, 0), center);
			streamProvider.DrawLine(dotStroke, center - new Vector(0, radius), center + new Vector(0, radius));
			streamProvider.DrawLine(blackStroke, center, new Vector(radius, 0) + center);

			// The red hand is a radius-long vector along 0 degrees, rotated by the angle converted
			// to radians.
			Vector angleVector = center + new Vector(radius, 0).Rotate(Vector.ToRadians(Angle));
			streamProvider.DrawLine(valueStroke, center, angleVector);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove (e);
			this.ProcessMouseEvent(e);
		}

		protected override void OnMouseClick(MouseEventArgs e)
		{
			base.OnMouseClick (e);
			this.ProcessMouseEvent(e);
		}

		private void ProcessMouseEvent(MouseEventArgs e)
		{
			// The handler acts only while the left button is down, so plain hovering never changes
			// the value.
			if ((e.Button & MouseButtons.Left) == MouseButtons.Left)
			{
				Vector center = GetCenter();
				// Pointer position relative to the dial centre, in the same internal units that
				// GetCenter returns.
				Vector curr = GetConvertedVector(new Vector(e.X, e.Y)) - center;

				double val = Vector.ToDegrees(curr.Rotation);
				// The cast truncates toward zero: 47 degrees with Delta 5 gives 45, and -47 gives
				// -45, which the setter turns into 315.
				if (Delta != 0)
					Angle = (int) (val / Delta) * Delta;
				else
					Angle = val;
			}
		}

		protected override void OnKeyUp(KeyEventArgs e)
		{
			base.OnKeyUp (e);
			// A zero Delta still steps by one degree here.
			double delta = Delta == 0 ? 1 : Delta;
			double add = 0;

			switch (e.KeyCode)
			{
				case System.Windows.Forms.Keys.Left:
				case System.Windows.Forms.Keys.Down:
					add = -delta;
					break;

				case System.Windows.Forms.Keys.Right:
				case System.Windows.Forms.Keys.Up:
					add = delta;
					break;
			}

			// Other keys add 0, so the setter sees an unchanged value and stays silent. Stepping
			// below 0 wraps, so 0 minus 1 becomes 359.
			this.Angle += add;
		}
		#endregion

		#region value changed event

		public event EventHandler ValueChanged;

		/// <summary>
		/// Raised only from the Angle setter, after the new value is stored and the control is
		/// invalidated.
		/// </summary>
		protected virtual void OnValueChanged(EventArgs e)
		{
			if (this.ValueChanged != null)
			{
				this.ValueChanged(this, e);
			}
		}
		#endregion
	}
}
