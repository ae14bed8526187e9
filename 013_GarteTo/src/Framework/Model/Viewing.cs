using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using GarteTo.Framework.Drawing;

namespace GarteTo.Framework.Model.Viewing
{
	/// <summary>
	/// The scale a view shows its element at (1 = actual size).
	/// </summary>
	[ComVisible(true)]
	public class Zoom
	{
		private double scale;

		public Zoom(double scale)
		{
			if (scale <= 0)
				throw ExceptionBuilder.ArgumentOutOfRange("scale");
			this.scale = scale;
		}

		public double Scale
		{
			get { return scale; }
		}

		public override string ToString()
		{
			return ((int)Math.Round(scale * 100)).ToString() + "%";
		}
	}

	/// <summary>
	/// What a view frame shows: a coordinate system (origin and zoom, in internal units) and its painting.
	/// </summary>
	[ComVisible(true)]
	public abstract class View
	{
		/// <summary>
		/// Dots per inch of the internal unit the elements are measured in, and of the screen.
		/// </summary>
		protected static readonly double DocumentDPI = 1 / Unit.InternalUnit.K;
		protected static readonly double ScreenDPI = 1 / Unit.Pixel.K;

		private ViewManager manager;
		private Zoom zoom = new Zoom(1);
		private Vector origin = Vector.Empty;

		protected View(ViewManager manager)
		{
			this.manager = manager;
		}

		public ViewManager Manager
		{
			get { return manager; }
		}

		public Zoom Zoom
		{
			get { return zoom; }
			set
			{
				if (value == null)
					throw ExceptionBuilder.ArgumentNull("value");
				zoom = value;
				OnZoomChanged(new PropertyEventArgs("Zoom"));
				Invalidate();
			}
		}

		public Vector Origin
		{
			get { return origin; }
			set
			{
				origin = value;
				Invalidate();
			}
		}

		public event PropertyEventHandler ZoomChanged;

		protected virtual void OnZoomChanged(PropertyEventArgs args)
		{
			if (ZoomChanged != null)
				ZoomChanged(this, args);
		}

		public Vector ToView(IElement element, Vector point)
		{
			return origin + point * zoom.Scale;
		}

		public Vector ToElement(IElement element, Vector point)
		{
			return (point - origin) / zoom.Scale;
		}

		public virtual IElement GetElementAt(Vector point)
		{
			return null;
		}

		public virtual object GetElement()
		{
			return null;
		}

		public void Invalidate()
		{
			if (manager != null)
				manager.Invalidate();
		}

		/// <summary>
		/// Paints the content with the view's origin and zoom onto the stream.
		/// </summary>
		public virtual void Paint(PaintArguments args)
		{
		}

		/// <summary>
		/// Called when the view is taken off its manager.
		/// </summary>
		public virtual void Close()
		{
		}
	}

	/// <summary>
	/// A view that shows nothing.
	/// </summary>
	[ComVisible(true)]
	public class EmptyView : View
	{
		public EmptyView(ViewManager manager)
			: base(manager)
		{
		}

	}

	/// <summary>
	/// A view of one element tree; repaints when the root reports an invalidated part.
	/// </summary>
	[ComVisible(true)]
	public class ElementView : View
	{
		private IElement element;

		public ElementView(IElement element, ViewManager manager)
			: base(manager)
		{
			this.element = element;
			IRootElement root = element as IRootElement;
			if (root != null)
				root.Invalidated += new InvalidateEventHandler(RootInvalidated);
		}

		public IElement Element
		{
			get { return element; }
		}

		public override object GetElement()
		{
			return element;
		}

		private void RootInvalidated(object sender, InvalidateEventArgs args)
		{
			Invalidate();
		}

		public override IElement GetElementAt(Vector point)
		{
			return element.GetElementAt(ToElement(element, point));
		}

		public override void Paint(PaintArguments args)
		{
			args.Stream.BeginGroup();
			using (Matrix matrix = new Matrix())
			{
				matrix.Translate((float)Origin.X, (float)Origin.Y);
				matrix.Scale((float)Zoom.Scale, (float)Zoom.Scale);
				args.Stream.Transform(matrix);
				PaintContent(new PaintArguments(args.Stream, args.ClipRectangle, this));
			}
			args.Stream.EndGroup();
		}

		/// <summary>
		/// Paints the element in its own coordinates (origin and zoom already applied).
		/// </summary>
		public virtual void PaintContent(PaintArguments args)
		{
			element.Paint(args);
		}

		public override void Close()
		{
			IRootElement root = element as IRootElement;
			if (root != null)
				root.Invalidated -= new InvalidateEventHandler(RootInvalidated);
		}
	}

	/// <summary>
	/// The cursors the views and tools show.
	/// </summary>
	public sealed class ViewCursors
	{
		private ViewCursors()
		{
		}

		public static Cursor Default { get { return Cursors.Default; } }

		public static Cursor Hand { get { return Cursors.Hand; } }

		public static Cursor Move { get { return Cursors.SizeAll; } }

		public static Cursor Cross { get { return Cursors.Cross; } }
	}

	/// <summary>
	/// Joins a view frame to its current view and tool; the frame hands it the mouse and asks it to paint.
	/// </summary>
	[ComVisible(true)]
	public class ViewManager : IServiceProvider
	{
		private Control control;
		private View view;
		private Tool tool;
		private ArrayList serviceProviders = new ArrayList();
		private int invalidateInterval;
		private System.Windows.Forms.Timer invalidateTimer;
		private bool invalidatePending;

		public ViewManager(Control control)
		{
			this.control = control;
			this.view = new EmptyView(this);
			this.tool = new DisabledTool(this);
		}

		public Control Control
		{
			get { return control; }
		}

		/// <summary>
		/// A provider the manager asks for the services its tools need (selection, undo, designers).
		/// </summary>
		public void AddServiceProvider(IServiceProvider provider)
		{
			if (provider != null && !serviceProviders.Contains(provider))
				serviceProviders.Add(provider);
		}

		public View View
		{
			get { return view; }
			set
			{
				if (value == null)
					value = new EmptyView(this);
				if (view != value)
				{
					if (view != null)
						view.Close();
					view = value;
					Invalidate();
				}
			}
		}

		public Tool Tool
		{
			get { return tool; }
			set
			{
				if (value == null)
					value = new DisabledTool(this);
				if (tool != value)
				{
					if (tool != null)
						tool.Deactivate();
					tool = value;
					if (control != null)
						control.Cursor = tool.GetCursor();
					Invalidate();
				}
			}
		}

		/// <summary>
		/// With a positive interval repaints are gathered and done at most once per interval (milliseconds).
		/// </summary>
		public int InvalidateInterval
		{
			get { return invalidateInterval; }
			set
			{
				invalidateInterval = Math.Max(0, value);
				if (invalidateTimer != null)
				{
					invalidateTimer.Dispose();
					invalidateTimer = null;
				}
				if (invalidateInterval > 0)
				{
					invalidateTimer = new System.Windows.Forms.Timer();
					invalidateTimer.Interval = invalidateInterval;
					invalidateTimer.Tick += new EventHandler(InvalidateTimerTick);
					invalidateTimer.Enabled = true;
				}
			}
		}

		private void InvalidateTimerTick(object sender, EventArgs e)
		{
			if (invalidatePending && control != null)
			{
				invalidatePending = false;
				control.Invalidate();
			}
		}

		public void Invalidate()
		{
			if (control == null)
				return;
			if (invalidateInterval > 0)
				invalidatePending = true;
			else
				control.Invalidate();
		}

		public virtual object GetService(Type serviceType)
		{
			if (serviceType == typeof(ViewManager))
				return this;
			foreach (IServiceProvider provider in serviceProviders)
			{
				object service = provider.GetService(serviceType);
				if (service != null)
					return service;
			}
			return null;
		}

		public void Paint(PaintArguments args)
		{
			view.Paint(args);
			tool.Paint(args);
		}

		public void MouseDown(MouseArguments args)
		{
			tool.MouseDown(args);
		}

		public void MouseMove(MouseArguments args)
		{
			tool.MouseMove(args);
		}

		public void MouseUp(MouseArguments args)
		{
			tool.MouseUp(args);
		}

		public void MouseLeave(MouseArguments args)
		{
			tool.MouseLeave(args);
		}
	}

	/// <summary>
	/// How a view frame reacts to the mouse.
	/// </summary>
	[ComVisible(true)]
	public abstract class Tool
	{
		private ViewManager manager;

		protected Tool(ViewManager manager)
		{
			this.manager = manager;
		}

		public ViewManager Manager
		{
			get { return manager; }
		}

		public virtual Cursor GetCursor()
		{
			return ViewCursors.Default;
		}

		public virtual void Deactivate()
		{
		}

		public virtual void Paint(PaintArguments args)
		{
		}

		public virtual void MouseDown(MouseArguments args)
		{
		}

		public virtual void MouseMove(MouseArguments args)
		{
		}

		public virtual void MouseUp(MouseArguments args)
		{
		}

		public virtual void MouseLeave(MouseArguments args)
		{
		}
	}

	/// <summary>
	/// A tool that does nothing.
	/// </summary>
	[ComVisible(true)]
	public class DisabledTool : Tool
	{
		public DisabledTool()
			: base(null)
		{
		}

		public DisabledTool(ViewManager manager)
			: base(manager)
		{
		}
	}
}
