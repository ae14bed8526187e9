using System;
using GarteTo.Framework.Drawing;
using GarteTo.Reporting.DOM;

namespace GarteTo.Reporting.Designer
{
	/// <summary>
	/// The objects selected in the report designer: the selected report controls with the main
	/// one (the one the others are aligned to), or one other object such as the document. Every
	/// change raises Changed.
	/// </summary>
	public class SelectionGroup
	{
		private ReportControlCollection selection = new ReportControlCollection();
		private ReportControl main;
		private object other;

		public event EventHandler Changed;

		public ReportControlCollection Selection
		{
			get { return selection; }
		}

		public ReportControl Main
		{
			get { return main; }
			set
			{
				if (value != null && !selection.Contains(value))
					selection.Add(value);
				main = value;
				OnChanged();
			}
		}

		public bool IsEmpty
		{
			get { return selection.Count == 0 && other == null; }
		}

		public bool IsSingle
		{
			get { return selection.Count == 1; }
		}

		public ReportControl Single
		{
			get { return selection.Count == 1 ? selection[0] : null; }
		}

		public object SelectedObject
		{
			get { return other ?? main; }
			set
			{
				if (value is ReportControl)
				{
					Select((ReportControl)value);
					return;
				}
				selection.Clear();
				main = null;
				other = value;
				OnChanged();
			}
		}

		public object[] SelectedObjects
		{
			get
			{
				if (other != null)
					return new object[] { other };
				object[] result = new object[selection.Count];
				for (int i = 0; i < selection.Count; i++)
					result[i] = selection[i];
				return result;
			}
		}

		/// <summary>
		/// The selected controls that share the main control's container.
		/// </summary>
		public ReportControlCollection MainSelection
		{
			get
			{
				ReportControlCollection result = new ReportControlCollection();
				foreach (ReportControl control in selection)
					if (main == null || control.Parent == main.Parent)
						result.Add(control);
				return result;
			}
		}

		/// <summary>
		/// The box around the selected controls, in page coordinates.
		/// </summary>
		public VectorRectangle SelectionBounds
		{
			get
			{
				VectorRectangle result = VectorRectangle.Empty;
				bool first = true;
				foreach (ReportControl control in selection)
				{
					VectorRectangle r = PageBounds(control);
					if (first)
						result = r;
					else
					{
						double left = Math.Min(result.Left, r.Left), top = Math.Min(result.Top, r.Top);
						double right = Math.Max(result.Right, r.Right), bottom = Math.Max(result.Bottom, r.Bottom);
						result = new VectorRectangle(left, top, right - left, bottom - top);
					}
					first = false;
				}
				return result;
			}
		}

		public void Clear()
		{
			selection.Clear();
			main = null;
			other = null;
			OnChanged();
		}

		public void Add(ReportControl control)
		{
			other = null;
			if (control != null && !selection.Contains(control))
				selection.Add(control);
			if (main == null)
				main = control;
			OnChanged();
		}

		public void AddRange(ReportControl[] controls)
		{
			other = null;
			foreach (ReportControl control in controls)
				if (control != null && !selection.Contains(control))
					selection.Add(control);
			if (main == null && selection.Count > 0)
				main = selection[0];
			OnChanged();
		}

		public void Select(ReportControl control)
		{
			selection.Clear();
			other = null;
			main = null;
			if (control != null)
			{
				selection.Add(control);
				main = control;
			}
			OnChanged();
		}

		public void Select(ReportControl[] controls)
		{
			selection.Clear();
			other = null;
			main = null;
			AddRange(controls);
		}

		/// <summary>
		/// With toggle, adds the control or takes it out of the selection; else selects only it.
		/// </summary>
		public void Select(ReportControl control, bool toggle)
		{
			if (!toggle)
			{
				Select(control);
				return;
			}
			other = null;
			if (selection.Contains(control))
			{
				selection.Remove(control);
				if (main == control)
					main = selection.Count > 0 ? selection[0] : null;
			}
			else
			{
				selection.Add(control);
				main = control;
			}
			OnChanged();
		}

		/// <summary>
		/// Moves the main control to location and every other selected control by the same step.
		/// </summary>
		public void MoveAllSelection(Vector location)
		{
			if (main == null)
				return;
			Vector shift = location - main.Location;
			foreach (ReportControl control in selection)
				if (!(control is Page))
					control.Location = control.Location + shift;
		}

		/// <summary>
		/// True when point (page coordinates) lies on a grip of a selected control: its inside
		/// moves it, its sides and corners (within tolerance) resize it.
		/// </summary>
		public bool IsControllerPoint(Vector point, out ReportControl control, out DragMode mode, double tolerance)
		{
			control = null;
			mode = DragMode.Move;
			for (int i = selection.Count - 1; i >= 0; i--)
			{
				ReportControl rc = selection[i];
				if (rc is Page)
					continue;
				VectorRectangle r = PageBounds(rc);
				bool left = Math.Abs(point.X - r.Left) <= tolerance, right = Math.Abs(point.X - r.Right) <= tolerance;
				bool top = Math.Abs(point.Y - r.Top) <= tolerance, bottom = Math.Abs(point.Y - r.Bottom) <= tolerance;
				bool inX = point.X >= r.Left - tolerance && point.X <= r.Right + tolerance;
				bool inY = point.Y >= r.Top - tolerance && point.Y <= r.Bottom + tolerance;
				if (!inX || !inY)
					continue;
				if (top && left) mode = DragMode.ReSizeTL;
				else if (top && right) mode = DragMode.ReSizeTR;
				else if (bottom && left) mode = DragMode.ReSizeBL;
				else if (bottom && right) mode = DragMode.ReSizeBR;
				else if (top) mode = DragMode.ReSizeT;
				else if (bottom) mode = DragMode.ReSizeB;
				else if (left) mode = DragMode.ReSizeL;
				else if (right) mode = DragMode.ReSizeR;
				else continue;
				control = rc;
				return true;
			}
			return false;
		}

		internal static VectorRectangle PageBounds(ReportControl control)
		{
			Vector location = control.Location;
			ReportControl parent = control.Parent as ReportControl;
			while (parent != null && !(parent is Page))
			{
				location += parent.Location;
				parent = parent.Parent as ReportControl;
			}
			return new VectorRectangle(location, control.Size);
		}

		private void OnChanged()
		{
			if (Changed != null)
				Changed(this, EventArgs.Empty);
		}
	}
}
