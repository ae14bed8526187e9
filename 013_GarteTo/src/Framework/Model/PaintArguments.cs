using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Model.Viewing;

namespace GarteTo.Framework.Model
{
	/// <summary>
	/// What an element paints with: the graphic stream, the rectangle that needs painting and the view painted for.
	/// </summary>
	[ComVisible(true)]
	public class PaintArguments
	{
		private GraphicStream stream;
		private VectorRectangle clipRectangle;
		private View view;

		public PaintArguments(GraphicStream stream, VectorRectangle clipRectangle)
			: this(stream, clipRectangle, null)
		{
		}

		public PaintArguments(GraphicStream stream, VectorRectangle clipRectangle, View view)
		{
			this.stream = stream;
			this.clipRectangle = clipRectangle;
			this.view = view;
		}

		public GraphicStream Stream
		{
			get { return stream; }
		}

		/// <summary>
		/// An empty rectangle means everything is painted.
		/// </summary>
		public VectorRectangle ClipRectangle
		{
			get { return clipRectangle; }
		}

		public View View
		{
			get { return view; }
		}
	}

	/// <summary>
	/// A mouse action on an element, its position in the element's coordinates (internal units).
	/// </summary>
	[ComVisible(true)]
	public class MouseArguments : EventArgs
	{
		private View view;
		private Vector position;
		private System.Windows.Forms.MouseButtons button;
		private System.Windows.Forms.Keys modifiers;

		/// <summary>
		/// The position is in view coordinates (internal units, before the view's origin and zoom).
		/// </summary>
		public MouseArguments(View view, Vector position, System.Windows.Forms.MouseButtons button, System.Windows.Forms.Keys modifiers)
		{
			this.view = view;
			this.position = position;
			this.button = button;
			this.modifiers = modifiers;
		}

		public double X { get { return position.X; } }

		public double Y { get { return position.Y; } }

		public Vector Position { get { return position; } }

		public System.Windows.Forms.MouseButtons Button { get { return button; } }

		public bool Ctrl { get { return (modifiers & System.Windows.Forms.Keys.Control) != 0; } }

		public View View { get { return view; } }

		/// <summary>
		/// The position in the given element's coordinates.
		/// </summary>
		public Vector GetPosition(IElement element)
		{
			if (view == null)
				return position;
			return view.ToElement(element, position);
		}
	}

	public interface IElement
	{
		ICompositeElement Parent { get; set; }

		void Paint(PaintArguments args);

		IElement GetElementAt(Vector point);
	}

	public interface ICompositeElement : IElement
	{
		IElementList Elements { get; }
	}

	public interface IElementList : System.Collections.IList
	{
		IElement Add(IElement element);

		void Remove(IElement element);

		new IElement this[int index] { get; }
	}

	/// <summary>
	/// A top element: tells its views when a part of it must be repainted.
	/// </summary>
	public interface IRootElement : ICompositeElement
	{
		event InvalidateEventHandler Invalidated;
	}

	public interface IActiveElement
	{
		void DoMouseDown(MouseArguments args);

		void DoMouseUp(MouseArguments args);

		void DoMouseMove(MouseArguments args);

		void DoMouseEnter(MouseArguments args);

		void DoMouseLeave(MouseArguments args);
	}

	/// <summary>
	/// A list of elements handed to z-order and clipboard operations.
	/// </summary>
	public class IElementCollection : System.Collections.CollectionBase
	{
		public int Add(IElement element)
		{
			return List.Add(element);
		}

		public bool Contains(IElement element)
		{
			return List.Contains(element);
		}
	}

	public class InvalidateEventArgs : EventArgs
	{
		private VectorRectangle rectangle;

		public InvalidateEventArgs(VectorRectangle rectangle)
		{
			this.rectangle = rectangle;
		}

		public VectorRectangle Rectangle
		{
			get { return rectangle; }
		}
	}

	public delegate void InvalidateEventHandler(object sender, InvalidateEventArgs args);

	public class PropertyEventArgs : EventArgs
	{
		private string propertyName;

		public PropertyEventArgs()
			: this(string.Empty)
		{
		}

		public PropertyEventArgs(string propertyName)
		{
			this.propertyName = propertyName;
		}

		public string PropertyName
		{
			get { return propertyName; }
		}
	}

	public delegate void PropertyEventHandler(object sender, PropertyEventArgs args);

	public delegate void MouseEventHandler(object sender, MouseArguments args);
}
