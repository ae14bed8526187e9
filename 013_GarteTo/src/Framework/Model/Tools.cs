using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Model.Viewing;
using View = GarteTo.Framework.Model.Viewing.View;

namespace GarteTo.Framework.Model.Viewing
{
	/// <summary>
	/// Drags the view's origin.
	/// </summary>
	[ComVisible(true)]
	public class PanTool : Tool
	{
		private bool dragging;
		private Vector last;

		public PanTool(ViewManager manager)
			: base(manager)
		{
		}

		public override Cursor GetCursor()
		{
			return ViewCursors.Hand;
		}

		public override void MouseDown(MouseArguments args)
		{
			dragging = args.Button == MouseButtons.Left;
			last = args.Position;
		}

		public override void MouseMove(MouseArguments args)
		{
			if (!dragging)
				return;
			Manager.View.Origin += args.Position - last;
			last = args.Position;
		}

		public override void MouseUp(MouseArguments args)
		{
			dragging = false;
		}
	}

	/// <summary>
	/// Zooms by a factor on each click, keeping the clicked point in place.
	/// </summary>
	[ComVisible(true)]
	public class ZoomInTool : Tool
	{
		private double factor;

		public ZoomInTool(ViewManager manager)
			: this(manager, 2)
		{
		}

		protected ZoomInTool(ViewManager manager, double factor)
			: base(manager)
		{
			this.factor = factor;
		}

		public override Cursor GetCursor()
		{
			return ViewCursors.Cross;
		}

		public override void MouseDown(MouseArguments args)
		{
			if (args.Button != MouseButtons.Left)
				return;
			ZoomAt(Manager.View, args.Position, factor);
		}

		internal static void ZoomAt(View view, Vector point, double factor)
		{
			Vector elementPoint = view.ToElement(null, point);
			view.Zoom = new Zoom(view.Zoom.Scale * factor);
			view.Origin = point - elementPoint * view.Zoom.Scale;
		}
	}

	[ComVisible(true)]
	public class ZoomOutTool : ZoomInTool
	{
		public ZoomOutTool(ViewManager manager)
			: base(manager, 0.5)
		{
		}
	}

	/// <summary>
	/// Zooms so that the dragged rectangle fills the frame.
	/// </summary>
	[ComVisible(true)]
	public class RegionZoomTool : Tool
	{
		private bool dragging;
		private Vector start;
		private Vector end;

		public RegionZoomTool(ViewManager manager)
			: base(manager)
		{
		}

		public override Cursor GetCursor()
		{
			return ViewCursors.Cross;
		}

		public override void MouseDown(MouseArguments args)
		{
			dragging = args.Button == MouseButtons.Left;
			start = end = args.Position;
		}

		public override void MouseMove(MouseArguments args)
		{
			if (dragging)
			{
				end = args.Position;
				Manager.Invalidate();
			}
		}

		public override void MouseUp(MouseArguments args)
		{
			if (!dragging)
				return;
			dragging = false;
			VectorRectangle region = new VectorRectangle(start, end - start).GetPositiveRectangle();
			Control control = Manager.Control;
			if (region.Width <= 0 || region.Height <= 0 || control == null)
			{
				Manager.Invalidate();
				return;
			}
			View view = Manager.View;
			Vector frame = new Vector(control.ClientSize.Width, control.ClientSize.Height).ConvertUnits(Unit.Pixel, Unit.InternalUnit);
			double factor = Math.Min(frame.X / region.Width, frame.Y / region.Height);
			Vector topLeft = view.ToElement(null, region.Location);
			view.Zoom = new Zoom(view.Zoom.Scale * factor);
			view.Origin = Vector.Empty - topLeft * view.Zoom.Scale;
		}

		public override void Paint(PaintArguments args)
		{
			if (dragging)
				args.Stream.DrawRectangle(System.Drawing.Color.Blue, new VectorRectangle(start, end - start).GetPositiveRectangle());
		}
	}

	/// <summary>
	/// Zooms in while the mouse is dragged up, out while it is dragged down.
	/// </summary>
	[ComVisible(true)]
	public class DynamicZoomTool : Tool
	{
		private bool dragging;
		private Vector start;
		private Vector last;

		public DynamicZoomTool(ViewManager manager)
			: base(manager)
		{
		}

		public override Cursor GetCursor()
		{
			return ViewCursors.Cross;
		}

		public override void MouseDown(MouseArguments args)
		{
			dragging = args.Button == MouseButtons.Left;
			start = last = args.Position;
		}

		public override void MouseMove(MouseArguments args)
		{
			if (!dragging)
				return;
			double dy = last.Y - args.Position.Y;
			last = args.Position;
			ZoomInTool.ZoomAt(Manager.View, start, Math.Pow(2, dy / 300));
		}

		public override void MouseUp(MouseArguments args)
		{
			dragging = false;
		}
	}
}

namespace GarteTo.Framework.Model.Design
{
	/// <summary>
	/// Selects elements by clicking, moves the selection and drags the adornments of its designers.
	/// </summary>
	[ComVisible(true)]
	public class SelectTool : Tool
	{
		private bool canShowAdornments = true;
		private SelectionDesigner dragDesigner;
		private object adornment;
		private bool moving;
		private Vector last;

		public SelectTool(ViewManager manager)
			: base(manager)
		{
		}

		public bool CanShowAdornments
		{
			get { return canShowAdornments; }
			set { canShowAdornments = value; }
		}

		protected SelectionDesigner GetDesigner()
		{
			ISelectionDesignerService service = (ISelectionDesignerService)Manager.GetService(typeof(ISelectionDesignerService));
			return service != null ? service.GetSelectionDesigner() : null;
		}

		public override void Paint(PaintArguments args)
		{
			SelectionDesigner designer = GetDesigner();
			if (designer != null && canShowAdornments)
				designer.PaintAdornments(args.Stream, Manager.View);
		}

		public override void MouseDown(MouseArguments args)
		{
			if (args.Button != MouseButtons.Left)
				return;
			last = args.Position;
			SelectionDesigner designer = GetDesigner();
			if (designer != null && canShowAdornments)
			{
				adornment = designer.GetAdornment(args.Position, Manager.View);
				if (adornment != null)
				{
					StartDrag(designer, args.Position);
					return;
				}
			}
			ISelection selection = (ISelection)Manager.GetService(typeof(ISelection));
			if (selection == null)
				return;
			IElement element = Manager.View.GetElementAt(args.Position);
			if (element == null || Manager.View.GetElement() == element)
			{
				if (!args.Ctrl)
					selection.Clear();
				Manager.Invalidate();
				return;
			}
			if (args.Ctrl)
				selection.Select(element, SelectionMode.Xor);
			else if (!selection.SelectedObjects.Contains(element))
				selection.Select(element, SelectionMode.Replace);
			designer = GetDesigner();
			if (designer != null)
			{
				designer.StartMove();
				dragDesigner = designer;
				moving = true;
			}
			Manager.Invalidate();
		}

		private void StartDrag(SelectionDesigner designer, Vector point)
		{
			foreach (ElementDesigner d in designer.Designers)
			{
				if (d.GetAdornment(point, Manager.View) == adornment)
				{
					d.StartDrag(adornment);
					dragDesigner = new SelectionDesigner(Manager, new ElementDesigner[] { d });
					return;
				}
			}
		}

		public override void MouseMove(MouseArguments args)
		{
			if (dragDesigner == null)
				return;
			Vector v = (args.Position - last) / Manager.View.Zoom.Scale;
			last = args.Position;
			if (moving)
				dragDesigner.Move(v);
			else if (adornment != null)
				dragDesigner.Designers[0].Drag(adornment, v);
			Manager.Invalidate();
		}

		public override void MouseUp(MouseArguments args)
		{
			if (dragDesigner != null)
			{
				if (moving)
					dragDesigner.EndMove();
				else if (adornment != null)
					dragDesigner.Designers[0].EndDrag(adornment);
			}
			dragDesigner = null;
			adornment = null;
			moving = false;
			Manager.Invalidate();
		}
	}

	/// <summary>
	/// Creates an element of the given type where the mouse is dragged and adds it to the element under the start point.
	/// </summary>
	[ComVisible(true)]
	public class NewElementTool : Tool
	{
		private Type elementType;
		private ElementDesigner designer;
		private Tool switchedTool;
		private bool dragging;
		private Vector start;
		private Vector end;

		public NewElementTool(ViewManager manager, Type elementType)
			: base(manager)
		{
			this.elementType = elementType;
		}

		public Type ElementType
		{
			get { return elementType; }
		}

		/// <summary>
		/// The designer of the element this tool adds (the element is made on first use).
		/// </summary>
		public ElementDesigner Designer
		{
			get
			{
				if (designer == null)
				{
					IElementDesignerHost host = (IElementDesignerHost)Manager.GetService(typeof(IElementDesignerHost));
					if (host != null)
						designer = host.GetDesigner(Activator.CreateInstance(elementType));
				}
				return designer;
			}
		}

		/// <summary>
		/// The tool the manager gets back once the element has been added.
		/// </summary>
		public Tool SwitchedTool
		{
			get { return switchedTool; }
			set { switchedTool = value; }
		}

		public override Cursor GetCursor()
		{
			return ViewCursors.Cross;
		}

		public override void MouseDown(MouseArguments args)
		{
			if (args.Button != MouseButtons.Left)
				return;
			dragging = true;
			start = end = args.Position;
		}

		public override void MouseMove(MouseArguments args)
		{
			if (dragging)
			{
				end = args.Position;
				Manager.Invalidate();
			}
		}

		public override void MouseUp(MouseArguments args)
		{
			if (!dragging)
				return;
			dragging = false;
			end = args.Position;
			IUndoStack undoStack = (IUndoStack)Manager.GetService(typeof(IUndoStack));
			View view = Manager.View;
			ICompositeElement parent = view.GetElementAt(start) as ICompositeElement;
			if (parent == null)
				parent = view.GetElement() as ICompositeElement;
			ElementDesigner designer = Designer;
			if (designer == null || parent == null || !designer.IsValidParent(parent))
				return;
			IElement element = (IElement)designer.Element;
			IElementList list = parent.Elements;
			designer.Add(list, list.Count);
			designer.InitNew();
			designer.DragNew(view.ToElement(element, start), view.ToElement(element, end));
			if (undoStack != null)
				undoStack.AddCommand(new CommandsModel.AddCommand(element, list, list.IndexOf(element)));
			ISelection selection = (ISelection)Manager.GetService(typeof(ISelection));
			if (selection != null)
				selection.Select(element, SelectionMode.Replace);
			if (switchedTool != null)
				Manager.Tool = switchedTool;
			Manager.Invalidate();
		}

		public override void Paint(PaintArguments args)
		{
			if (dragging)
				args.Stream.DrawRectangle(System.Drawing.Color.Blue, new VectorRectangle(start, end - start).GetPositiveRectangle());
		}
	}
}
