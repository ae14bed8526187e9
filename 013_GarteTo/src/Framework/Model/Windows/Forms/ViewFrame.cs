using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Model.Viewing;
using View = GarteTo.Framework.Model.Viewing.View;

namespace GarteTo.Framework.Model.Windows.Forms
{
	/// <summary>
	/// A control that shows a view of an element tree: paints it through a GDI+ graphic stream in the
	/// internal unit and hands the mouse to the current tool.
	/// </summary>
	[ComVisible(true)]
	[ToolboxItem(false)]
	public class SimpleViewFrame : UserControl
	{
		private ViewManager manager;

		public SimpleViewFrame()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
			manager = new ViewManager(this);
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ViewManager Manager
		{
			get { return manager; }
		}

		public void AddServiceProvider(IServiceProvider provider)
		{
			manager.AddServiceProvider(provider);
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public View View
		{
			get { return manager.View; }
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Tool Tool
		{
			get { return manager.Tool; }
		}

		/// <summary>
		/// The part of the control the view is painted in, in pixels.
		/// </summary>
		[Browsable(false)]
		public virtual Rectangle ViewRectangle
		{
			get { return DisplayRectangle; }
		}

		/// <summary>
		/// A point of the control (pixels) in view coordinates (internal units).
		/// </summary>
		public Vector ToViewPoint(Point point)
		{
			Rectangle rect = ViewRectangle;
			return new Vector(point.X - rect.Left, point.Y - rect.Top).ConvertUnits(Unit.Pixel, Unit.InternalUnit);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Graphics g = e.Graphics;
			GraphicsState state = g.Save();
			try
			{
				Rectangle rect = ViewRectangle;
				// The whole view is painted (the control's buffer bounds it): libgdiplus loses a clip
				// set before the page unit changes, and so do the clips the elements set.
				g.ResetClip();
				g.PageUnit = GraphicsUnit.Document;
				Vector offset = new Vector(rect.Left, rect.Top).ConvertUnits(Unit.Pixel, Unit.InternalUnit);
				g.TranslateTransform((float)offset.X, (float)offset.Y);
				g.SmoothingMode = SmoothingMode.AntiAlias;
				GDIPlusStream stream = new GDIPlusStream(g);
				manager.Paint(new PaintArguments(stream, VectorRectangle.Empty, manager.View));
				stream.Flush();
			}
			finally
			{
				g.Restore(state);
			}
		}

		private MouseArguments CreateArguments(MouseEventArgs e)
		{
			return new MouseArguments(manager.View, ToViewPoint(e.Location), e.Button, Control.ModifierKeys);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			manager.MouseDown(CreateArguments(e));
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			manager.MouseMove(CreateArguments(e));
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			manager.MouseUp(CreateArguments(e));
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			Point p = PointToClient(Control.MousePosition);
			manager.MouseLeave(new MouseArguments(manager.View, ToViewPoint(p), MouseButtons.None, Control.ModifierKeys));
		}
	}

	/// <summary>
	/// The view frame of a designer: a simple view frame with a grid and rulers in a measure unit.
	/// </summary>
	[ComVisible(true)]
	[ToolboxItem(false)]
	public class ViewFrame : SimpleViewFrame
	{
		private const int RulerSize = 20;
		private bool rulersVisible = true;
		private bool horizontalPanelSplitter;
		private bool verticalPanelSplitter;
		private Unit measureUnit = Unit.Centimeter;

		public ViewFrame()
		{
			BackColor = SystemColors.AppWorkspace;
		}

		[DefaultValue(true)]
		public bool RulersVisible
		{
			get { return rulersVisible; }
			set
			{
				rulersVisible = value;
				Invalidate();
			}
		}

		[DefaultValue(false)]
		public bool HorizontalPanelSplitter
		{
			get { return horizontalPanelSplitter; }
			set { horizontalPanelSplitter = value; }
		}

		[DefaultValue(false)]
		public bool VerticalPanelSplitter
		{
			get { return verticalPanelSplitter; }
			set { verticalPanelSplitter = value; }
		}

		public Unit MeasureUnit
		{
			get { return measureUnit; }
			set
			{
				measureUnit = value == null ? Unit.Centimeter : value;
				Invalidate();
			}
		}

		public override Rectangle ViewRectangle
		{
			get
			{
				Rectangle rect = DisplayRectangle;
				if (rulersVisible)
					rect = new Rectangle(rect.Left + RulerSize, rect.Top + RulerSize, Math.Max(0, rect.Width - RulerSize), Math.Max(0, rect.Height - RulerSize));
				return rect;
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			if (rulersVisible)
				PaintRulers(e.Graphics);
		}

		/// <summary>
		/// Rulers along the top and left edges, one mark per measure unit at the view's zoom and origin.
		/// </summary>
		private void PaintRulers(Graphics g)
		{
			Rectangle rect = ViewRectangle;
			g.FillRectangle(SystemBrushes.Control, 0, 0, Width, RulerSize);
			g.FillRectangle(SystemBrushes.Control, 0, 0, RulerSize, Height);
			double step = Unit.Convert(1, measureUnit, Unit.Pixel) * View.Zoom.Scale;
			if (step < 4)
				return;
			Vector origin = new Vector(View.Origin.X, View.Origin.Y).ConvertUnits(Unit.InternalUnit, Unit.Pixel);
			using (Font font = new Font("Arial", 7))
			{
				for (int i = 0; rect.Left + origin.X + i * step < Width; i++)
				{
					float x = (float)(rect.Left + origin.X + i * step);
					g.DrawLine(SystemPens.ControlText, x, RulerSize / 2, x, RulerSize);
					g.DrawString(i.ToString(), font, SystemBrushes.ControlText, x + 1, 0);
				}
				for (int i = 0; rect.Top + origin.Y + i * step < Height; i++)
				{
					float y = (float)(rect.Top + origin.Y + i * step);
					g.DrawLine(SystemPens.ControlText, RulerSize / 2, y, RulerSize, y);
					g.DrawString(i.ToString(), font, SystemBrushes.ControlText, 0, y + 1);
				}
			}
		}
	}
}
