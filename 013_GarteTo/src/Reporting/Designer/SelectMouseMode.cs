/*
 * Implements the report designer's pointer tool: a press picks the control under the pointer,
 * starts a lasso, or grabs a resize handle. A press on a control leaves mouseDownIsNotHandled
 * pending, and MouseMove or MouseUp then resolves it. MouseMove turns a pending press into a move
 * drag, updates the move offset or the live resize rectangle, or sets hover cursors and status
 * text. MouseUp commits the gesture: click selection, lasso selection, copy, reparenting and
 * moving into one undoable composite command, or a resize command. OnPaint draws the lasso frame
 * and the drag preview from the same shared fields.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using GarteTo.Framework.Drawing;
using GarteTo.Reporting.DOM;
using GarteTo.Reporting.CommandModel;
using GarteTo.Reporting.View;
using GarteTo.Framework.Serialization;
using System.IO;
using GarteTo.Framework.Localization;
using System.Collections.Generic;
using ContainerControl = GarteTo.Reporting.DOM.ContainerControl;
using IContainerControl = GarteTo.Reporting.DOM.IContainerControl;

namespace GarteTo.Reporting.Designer
{
	internal class SelectMouseMode : DesignerMouseMode
	{
		/// <summary>
		/// Distance threshold in screen pixels, compared squared. Moving 6 right and 8 down gives
		/// 36+64=100, which keeps the stacked-control cycle; 7 and 8 gives 113 &gt; 100 and resets
		/// it.
		/// </summary>
		private const int mouseSensetiveForReset = 10;
		private Type controlType;
		/// <summary>
		/// Turns on click-through cycling of stacked controls in the selection helpers below; while
		/// false each helper just uses the topmost hit from GetFirstObject.
		/// </summary>
		private bool _useSelectionIteration = false;

		/// <summary>
		/// Last pointer position in screen pixels; every drag step resets it, so each MouseMove
		/// converts only the step since the previous event.
		/// </summary>
		internal int dragStartX, dragStartY;
		/// <summary>
		/// firstLocation is Selection.Main's location when the move drag starts; movePoint adds up
		/// the unsnapped page-unit deltas from there.
		/// </summary>
		private Vector firstLocation, movePoint;
		internal  bool drag = false;
		/// <summary>
		/// resizeRectOld keeps the bounds from before the resize for the undo command; resizeRect
		/// collects the raw deltas and may end up with negative size.
		/// </summary>
		internal VectorRectangle resizeRectOld, resizeRect;
		internal DragMode dragMode;
		/// <summary>
		/// Lasso corners in screen pixels, in the order they were made; users take Min/Abs to get a
		/// normal rectangle.
		/// </summary>
		private PointF fromSelection, toSelection;
		private bool lassoMode = false;
		/// <summary>
		/// Scratch list filled by GetControlList and emptied by SelectObjects after use.
		/// </summary>
		private ArrayList controlList = new ArrayList();
		private Point startPoint;
		private bool mouseWasMoved;
		private bool shift_state, control_state, alt_state;
		internal bool mouseDownIsNotHandled = false;
		/// <summary>
		/// Current lasso rectangle in screen coordinates, read by the recursive GetControlList.
		/// </summary>
		private RectangleF boundRect = RectangleF.Empty;
		/// <summary>
		/// Pending move offset in page units. It is only previewed during the drag and applied to
		/// the controls on MouseUp, then zeroed.
		/// </summary>
		private Vector shift;
		/// <summary>
		/// Position in the stacked-control cycle: 0 is the last entry of hoveredControls, 1 the one
		/// before it, and so on.
		/// </summary>
		private int selectedIndex;
		private List<ReportControl> hoveredControls;
		private int savedSelectedIndex;
		private ReportControl selectedControl;
		#region Constructors
		public SelectMouseMode()
		{
			cursor = Cursors.Arrow;
			hoveredControls = new List<ReportControl>();
		}

		public SelectMouseMode(Type controlType)
		{
			// Uses the pen cursor when built with a control type; Clone does not pass this on.
			this.cursor = ReportCursors.Pen;
			this.controlType = controlType;
			hoveredControls = new List<ReportControl>();
		}
		#endregion
		#region Methods

		/// <summary>
		/// Lets outside code set the pending move offset that OnPaint and MouseUp use.
		/// </summary>
		public void Move(Vector dv)
		{
			this.shift = dv;
		}

		public void ResetMovements()
		{
			this.shift.X = 0;
			this.shift.Y = 0;
		}

		internal void ResetControlIndex()
		{
			selectedIndex = -1;
			hoveredControls.Clear();
		}

		private void SaveSelectedIndex()
		{
			savedSelectedIndex = selectedIndex;
		}

		private void RestoreSelectedIndex()
		{
			selectedIndex = savedSelectedIndex;
		}

		/// <summary>
		/// Remembers the clicked control only while something is the main selection, so a
		/// double-click can go back to it.
		/// </summary>
		private void SaveSelectedControl(ReportControl rc)
		{
			if (Selection.Main != null)
				selectedControl = rc;
			else
				selectedControl = null;
		}

		/// <summary>
		/// On double-click, reselects the saved control if it is still under the pointer and the
		/// cycle list is filled; otherwise returns null and the caller keeps its own hit.
		/// </summary>
		private ReportControl RestoreSelectedControl(Point pt)
		{
			if (!_useSelectionIteration)
			{
				return GetFirstObject(pt);
			}

			if (selectedControl != null && ControlHitTest(pt, selectedControl) && hoveredControls.Count != 0)
			{
				Selection.Clear();
				Selection.Add(selectedControl);
				return selectedControl;
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Moves the cycle one step deeper. With hits [A, B, C], starting at -1, calls give C, then
		/// B, then A. The next call finds no index 3, sets 0 and gives C again. A candidate no
		/// longer under the pointer resets the cycle and falls back to GetObjectAt.
		/// </summary>
		private ReportControl GetNextControl(Point pt)
		{
			if (!_useSelectionIteration)
			{
				return GetFirstObject(pt);
			}

			// Fills the hover list only once per cycle; ResetControlIndex empties it when the
			// pointer moves away.
			if (hoveredControls.Count == 0)
			{
				this.hoveredControls.AddRange(this.ViewController.GetObjectsAt(pt).ToArray());
			}

			selectedIndex++;
			if (hoveredControls.Count == 0)
			{
				return ViewController.GetObjectAt(pt);
			}

			ReportControl rc = hoveredControls[hoveredControls.Count - 1];
			for (int i = 0; i < hoveredControls.Count; i++)
			{
				if (i == selectedIndex)
				{
					rc = hoveredControls[hoveredControls.Count - 1 - i];
					if (ControlHitTest(pt, rc))
					{
						return rc;
					}
					else
					{
						ResetControlIndex();
						return ViewController.GetObjectAt(pt);
					}
				}
			}
			selectedIndex = 0;
			if (ControlHitTest(pt, rc))
			{
				return rc;
			}
			else
			{
				ResetControlIndex();
				return ViewController.GetObjectAt(pt);
			}
		}

		/// <summary>
		/// The last entry of GetObjectsAt is taken as the topmost hit. GetObjectAt is the fallback
		/// when nothing is listed.
		/// </summary>
		private ReportControl GetFirstObject(Point pt)
		{
			List<ReportControl> rcList = ViewController.GetObjectsAt(pt);
			if (rcList.Count > 0)
			{
				return rcList[rcList.Count - 1];
			}
			else
			{
				return ViewController.GetObjectAt(pt);
			}
		}

		/// <summary>
		/// Like GetNextControl but does not advance: -1 means the topmost hit, and an index past
		/// the list wraps to 0.
		/// </summary>
		private ReportControl GetCurrentControl(Point pt)
		{
			if (!_useSelectionIteration)
			{
				return GetFirstObject(pt);
			}

			if (hoveredControls.Count == 0)
			{
				this.hoveredControls.AddRange(this.ViewController.GetObjectsAt(pt).ToArray());
			}
			if (hoveredControls.Count == 0)
			{
				return ViewController.GetObjectAt(pt);
			}

			ReportControl rc = hoveredControls[hoveredControls.Count - 1];
			if (selectedIndex == -1)
			{
				return rc;
			}
			for (int i = 0; i < hoveredControls.Count; i++)
			{
				if (i == selectedIndex)
				{
					return hoveredControls[hoveredControls.Count - 1 - i];
				}

			}
			selectedIndex = 0;
			return rc;
		}

		/// <summary>
		/// Without cycling, the test holds only if rc is the topmost hit; with cycling, it holds if
		/// rc is anywhere in the stack under the point.
		/// </summary>
		private bool ControlHitTest(Point pt, ReportControl rc)
		{
			if (!_useSelectionIteration)
			{
				return (GetFirstObject(pt) == rc);
			}
			else
			{
				ReportControl[] rcs = this.ViewController.GetObjectsAt(pt).ToArray();
				foreach (ReportControl rc2 in rcs)
				{
					if (rc == rc2)
					{
						return true;
					}
				}

				return false;
			}
		}

		/// <summary>
		/// Modifier states are stored here because MouseMove and MouseUp read them later in the
		/// same gesture.
		/// </summary>
		public override void MouseDown(MouseModeArgs e)
		{
			startPoint = e.Location;
			shift_state = (e.Keys & Keys.Shift) != 0;
			control_state = (e.Keys & Keys.Control) != 0;
			alt_state = (e.Keys & Keys.Alt) != 0;
			ReportControl desComp = GetCurrentControl(e.Location);

			if ((e.Button == MouseButtons.Left) && (e.Clicks == 2))
			{
				//double click mouse action, call property designer to component.
				desComp = RestoreSelectedControl(e.Location) ?? desComp;
				if (desComp != null)
				{
					desComp.RunPropertyDesigner(Designer);
					return;
				}
			}
			else
			{
				// Saving and restoring the index lets the press look ahead at the next candidate
				// without using up a cycle step; MouseUp's click does the real advance.
				SaveSelectedIndex();
				desComp = GetNextControl(e.Location);
				RestoreSelectedIndex();
				ReportControl activeSubcomponent = null;

				Vector screenPoint = ViewController.ScreenToPage(new Vector(e.X, e.Y));
				if (e.Button == MouseButtons.Left)
				{
					DragMode mode;
					// The tolerance of 4 is in screen pixels. Dividing by ScaleFactor and zoom
					// turns it into page units, so handles stay equally easy to grab at any zoom.
					if (Selection.IsControllerPoint(screenPoint, out activeSubcomponent, out mode, (4d / ViewController.ScaleFactor) / this.ViewController.Zoom.Scale) == true)
					{
						// A handle hit starts a resize at once: both rectangles start from the
						// current bounds and later moves change resizeRect only.
						Selection.Main = activeSubcomponent;
						dragMode = mode;
						resizeRectOld = activeSubcomponent.Bounds;
						resizeRect = activeSubcomponent.Bounds;
						drag = true;
						dragStartX = e.X;
						dragStartY = e.Y;
						UpdateStatusBar();
						return;
					}
				}
				// Ctrl+Shift, or a press on empty page area, starts a lasso. A right press there
				// only selects the page.
				if ((control_state && shift_state) || (desComp is Page))
				{
					if (e.Button == MouseButtons.Right)
					{
						ReportControl upXComp = ViewController.GetObjectAt(new Point(e.X, e.Y));
						if (upXComp is Page)
						{
							Selection.Select(upXComp);
						}
					}
					else
					{
						fromSelection = new PointF(e.X, e.Y);
						toSelection = new PointF(e.X, e.Y);
						lassoMode = true;
					}
					return;
				}

				if (desComp != null)
				{
					// The press is left open here; dragging turns it into a move (MouseMove) and
					// releasing turns it into a click selection (MouseUp).
					mouseDownIsNotHandled = true;
					if (e.Button == MouseButtons.Left)
					{
						dragStartX = e.X;
						dragStartY = e.Y;
						UpdateStatusBar();
						Designer.UpdateView();
					}
				}
			}
		}

		private void UpdateStatusBar()
		{
			if (!Selection.IsEmpty)
			{
				VectorRectangle bounds = Selection.SelectionBounds;
				VectorRectangle bounds_inches = bounds.ConvertUnits(Unit.InternalUnit, Designer.Document.MetricUnit);
				string num_format = Language.CurrentLanguage.GetString("Reporting.Designer", "NumFormat", "#####0.000");
				Designer.SetStatusText(Language.CurrentLanguage.GetString("Reporting.Designer", "LocationSizePattern", "Location ({0}; {1}) Size ({2}; {3})",
					bounds_inches.X.ToString(num_format),
					bounds_inches.Y.ToString(num_format),
					bounds_inches.Width.ToString(num_format),
					bounds_inches.Height.ToString(num_format)));
			}
			else
			{
				Designer.SetStatusText("");
			}
		}

		/// <summary>
		/// If o is already selected but not main: with a modifier, it goes to Select with the
		/// modifier flag; without one, it just becomes main. If it is main and the only selected
		/// item, a modified click selects the current page instead. An unselected control is added
		/// with the modifier flag, except when the page is main, where it replaces the selection.
		/// </summary>
		private void SwitchSelect(ReportControl o)
		{
			if (Selection.Selection.Contains(o))
			{
				if (Selection.Main != o)
				{
					if (shift_state || control_state)
						Selection.Select(o, shift_state || control_state);
					else
						Selection.Main = o;
				}
				else
				{
					if (shift_state || control_state)
					{
						if (Selection.Selection.Count > 1)
						{
							Selection.Select(o, shift_state || control_state);
						}
						else
						{
							Selection.Select(Designer.Document.Pages[Designer.PageNumber]);
						}
					}
				}
			}
			else
			{
				if ((!(Selection.Main is Page)))
					Selection.Select(o, shift_state || control_state);
				else
					Selection.Select(o);
			}
		}

		public override void MouseMove(MouseModeArgs e)
		{
			Point point = e.Location;
			
			// Leaving the 10-pixel radius around the press point ends the stacked-control cycle.
			if ((point.X - startPoint.X) * (e.Location.X - startPoint.X) +
				(e.Location.Y - startPoint.Y) * (e.Location.Y - startPoint.Y) > mouseSensetiveForReset * mouseSensetiveForReset)
			{
				ResetControlIndex();
				mouseWasMoved = true;
			}

			Point point1 = e.Location;
			// Any movement while a press is pending starts a move drag. Without modifiers the
			// current main control is kept if it is still under the pointer, so dragging one item
			// of a multi-selection moves the whole group.
			if ((point1.X - startPoint.X) * (e.Location.X - startPoint.X) +
				(e.Location.Y - startPoint.Y) * (e.Location.Y - startPoint.Y) > 0 && mouseDownIsNotHandled)
			{
				ReportControl control = Selection.Main;
				if (!(control_state || shift_state))
				{
					if (!ControlHitTest(e.Location, Selection.Main))
						control = GetNextControl(e.Location);
				}
				else
				{
					control = GetNextControl(e.Location);
				}
				if (!(control is Page) && (Selection != null))
				{
					if (!Selection.Selection.Contains(control))
					{
						SwitchSelect(control);
					}
					firstLocation = Selection.Main.Location;
					movePoint = firstLocation;
					mouseDownIsNotHandled = false;
					drag = true;
					dragMode = DragMode.Move;
				}
			}
			if (drag)
			{
				// Move, Copy or resize
				if (dragMode == DragMode.Move)
				{
					if ((e.Keys & Keys.ControlKey) != 0)
						cursor = ReportCursors.Drag;
					else
						cursor = Cursors.SizeAll;

					// Converts the screen step into page units. With a scale factor of 2 and zoom
					// 1.5, a 30-pixel step becomes 10 units.
					double dx = (e.X - dragStartX) / ViewController.ScaleFactor;
					dx /= this.ViewController.Zoom.Scale;
					double dy = (e.Y - dragStartY) / ViewController.ScaleFactor;
					dy /= this.ViewController.Zoom.Scale;

					if ((dx != 0) || (dy != 0))
					{
						movePoint += new Vector(dx, dy);
						Page page = Designer.Document.Pages[Designer.PageNumber];
						if (Designer.GridEnabled)
						{
							// The offset comes from the whole accumulated movePoint rather than
							// per step, so grid snapping does not lose small moves between events.
							shift = movePoint.Quant(Designer.GridStep, Designer.GridStep) - Selection.Main.Location;
						}
						else
						{
							shift = movePoint - Selection.Main.Location;
						}

						dragStartX = e.X;
						dragStartY = e.Y;
						UpdateStatusBar();
						Designer.UpdateView();
					}
				}
				else if (dragMode != DragMode.Copy)
				{
					double dx = (e.X - dragStartX) / ViewController.ScaleFactor;
					dx /= this.ViewController.Zoom.Scale;
					double dy = (e.Y - dragStartY) / ViewController.ScaleFactor;
					dy /= this.ViewController.Zoom.Scale;

					// Right-side handles only widen. Left-side handles move X and shrink Width by
					// the same dx, so the right edge stays put: X 10, Width 40 with dx 5 gives X
					// 15, Width 35, right edge still 50.
					if (dragMode == DragMode.ReSizeR || dragMode == DragMode.ReSizeTR || dragMode == DragMode.ReSizeBR)
					{
						resizeRect.Width += dx;
					}
					if (dragMode == DragMode.ReSizeL || dragMode == DragMode.ReSizeTL || dragMode == DragMode.ReSizeBL)
					{
						resizeRect.X += dx;
						resizeRect.Width -= dx;
					}
					if (dragMode == DragMode.ReSizeB || dragMode == DragMode.ReSizeBR || dragMode == DragMode.ReSizeBL)
					{
						resizeRect.Height += dy;
					}
					if (dragMode == DragMode.ReSizeT || dragMode == DragMode.ReSizeTR || dragMode == DragMode.ReSizeTL)
					{
						resizeRect.Y += dy;
						resizeRect.Height -= dy;
					}
					
					// Unlike a move, a resize is applied to the control live; resizeRect keeps the
					// raw values so later steps keep adding to them.
					VectorRectangle tmp = resizeRect.GetPositiveRectangle();
					if (Designer.GridEnabled)
					{
						// Only the axes the handle changes go through the grid: side handles
						// quantize one axis, corner handles both.
						if (dragMode == DragMode.ReSizeR || dragMode == DragMode.ReSizeL || dragMode == DragMode.ReSizeBL || dragMode == DragMode.ReSizeBR || dragMode == DragMode.ReSizeTL || dragMode == DragMode.ReSizeTR)
							tmp = tmp.QuantX(Designer.GridStep);
						if (dragMode == DragMode.ReSizeT || dragMode == DragMode.ReSizeB || dragMode == DragMode.ReSizeBL || dragMode == DragMode.ReSizeBR || dragMode == DragMode.ReSizeTL || dragMode == DragMode.ReSizeTR)
							tmp = tmp.QuantY(Designer.GridStep);

						Selection.Main.Bounds = tmp;
					}
					else
					{
						Selection.Main.Bounds = tmp;
					}

					dragStartX = e.X;
					dragStartY = e.Y;
					UpdateStatusBar();
					Designer.UpdateView();
				}
			}
			else // if drag = false
			{
				// Hovering over a resize handle only sets the matching cursor and skips the
				// status-bar update.
				Vector documentPoint = ViewController.ScreenToPage(new Vector(e.X, e.Y));

				ReportControl activeSubcomponent = null;
				DragMode mode;
				if (Selection.IsControllerPoint(documentPoint, out activeSubcomponent, out mode, (4d / ViewController.ScaleFactor) / this.ViewController.Zoom.Scale))
				{
					switch (mode)
					{
						case DragMode.ReSizeR:
						case DragMode.ReSizeL:
							cursor = Cursors.SizeWE;
							break;
						case DragMode.ReSizeT:
						case DragMode.ReSizeB:
							cursor = Cursors.SizeNS;
							break;
						case DragMode.ReSizeBL:
						case DragMode.ReSizeTR:
							cursor = Cursors.SizeNESW;
							break;
						case DragMode.ReSizeBR:
						case DragMode.ReSizeTL:
							cursor = Cursors.SizeNWSE;
							break;
					}
					return;
				}

				if (lassoMode)
				{
					toSelection = new PointF(e.X, e.Y);
					Designer.InvalidateView();
				}

				ReportControl desComp = ViewController.GetObjectAt(new Point(e.X, e.Y));

				if (!(desComp is Page) && Selection.Selection.Contains(desComp))
					cursor = Cursors.SizeAll;
				else
					cursor = Cursors.Arrow;
				if (desComp != null)
				{
					Designer.SetStatusText(desComp.Name);
				}
				else
				{
					Designer.SetStatusText("");
				}
			}


		}

		/// <summary>
		/// True when more than half of innerRectangle's area lies inside coverRectangle. For a
		/// 10x10 inner rectangle (area 100), an overlap of 6x10 = 60 passes and 5x10 = 50 does not.
		/// </summary>
		private bool RectangleFContainsSdiv2(RectangleF coverRectangle, RectangleF innerRectangle)
		{
			RectangleF tmp = new RectangleF(coverRectangle.Location, coverRectangle.Size);
			tmp.Intersect(innerRectangle);
			return innerRectangle.Width * innerRectangle.Height * 0.5 < tmp.Width * tmp.Height;
		}

		/// <summary>
		/// Walks the control tree depth-first in screen coordinates. A container is checked itself
		/// and its children are still visited, so both can be collected.
		/// </summary>
		private void GetControlList(ContainerControl rr)
		{
			foreach (ReportControl control in rr.Controls)
			{
				if (RectangleFContainsSdiv2(boundRect, ViewController.ObjectBounds2Screen(control)))
					controlList.Add(control);
				if (control is ContainerControl)
					GetControlList((ContainerControl)control);
			}
		}

		/// <summary>
		/// Normalizes the corners: from (50,80) to (20,30) gives x 20, y 30, width 30, height 50.
		/// Shift adds the found controls to the selection; otherwise they replace it. An empty
		/// result selects the page when clearing or when nothing was selected.
		/// </summary>
		private void SelectObjects(bool clearSelection)
		{
			float x1 = Math.Min(fromSelection.X, toSelection.X);
			float y1 = Math.Min(fromSelection.Y, toSelection.Y);
			float width = Math.Abs(toSelection.X - fromSelection.X);
			float height = Math.Abs(toSelection.Y - fromSelection.Y);

			Page currentPage = this.ViewController.Document.Pages[this.ViewController.PageNumber];
			boundRect = new RectangleF(x1, y1, width, height);
			GetControlList(currentPage);

			if(controlList.Count > 0)
			{
				if (clearSelection)
					Selection.Select((ReportControl[])(controlList.ToArray(typeof(ReportControl))));
				else
					Selection.AddRange((ReportControl[])(controlList.ToArray(typeof(ReportControl))));

				controlList.Clear();		
			}
			else
			{
				if(Selection.IsEmpty || clearSelection)
					Selection.Select(Designer.CurrentPage);
			}
		}

		/// <summary>
		/// Registers names of acceptable controls before adding them, so RenameBadNames can then
		/// resolve clashes. Each AddCommand records the index the control got after being appended.
		/// The inserted controls become the selection, which MouseUp then moves.
		/// </summary>
		private void InsertReportControls(ReportControlCollection controlCollection, IContainerControl targetContainer, CompositeCommand ccm)
		{
			this.Designer.MakeNameList();
			ReportControl targetControl = targetContainer as ReportControl;
			IContainerControl cont = targetContainer ?? Designer.GetSelectContainer();

			foreach (ReportControl control in controlCollection)
			{
                if (targetContainer.IsValidChild(control) && targetControl != null && control.IsValidParent(targetControl))
					Designer.AddNames(control);
				else
					MessageBox.Show(Language.CurrentLanguage.GetString("Reporting.Designer", "InvalidContainerPattern", "{0} is not valid container for {1}", cont.GetType().Name, control.GetType().Name),
											@"Report Sharp-Shooter", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}

			List<ReportControl> newSelection = new List<ReportControl>();

			foreach (ReportControl control in controlCollection)
			{
				if (cont.IsValidChild(control) && targetControl != null && control.IsValidParent(targetControl))
				{
					cont.Controls.Add(control);
					ccm.Commands.Add(new Reporting.CommandModel.AddCommand(control, cont.Controls, cont.Controls.Count - 1));
					newSelection.Add(control);
				}
			}
			Designer.RenameBadNames();
			Selection.Clear();
			Selection.AddRange(newSelection.ToArray());
		}

		/// <summary>
		/// A container is rejected if any control refuses it as parent, it refuses any control as
		/// child, or it is one of the controls itself.
		/// </summary>
		private bool isValidContainer(ReportControlCollection rcCollection, ReportControl containerControl)
		{
			bool flag = true;
			foreach (ReportControl tempControl in rcCollection)
			{
				if (!tempControl.IsValidParent(containerControl) || !(containerControl as IContainerControl).IsValidChild(tempControl) || tempControl.Equals(containerControl))
				{
					flag = false;
				}
			}
			return flag;
		}
		
		/// <summary>
		/// Starts from the control under the point and climbs Parent links until it reaches a
		/// container that accepts the whole collection. It returns null once a Page or null fails
		/// the test.
		/// </summary>
		private IContainerControl GetValidContainerAtPoint(ReportControlCollection rcCollection, Point pt )
		{
			ReportControl tempControl = ViewController.GetObjectAt(pt);
			while (!(tempControl is IContainerControl) || (tempControl is IContainerControl && !isValidContainer(rcCollection, tempControl)))
			{
				if (tempControl is Page || tempControl == null)
				{
					return null;
				}
				tempControl = tempControl.Parent as ReportControl;
			}
			return tempControl as IContainerControl;
		}

		/// <summary>
		/// True when rc is the target container or one of its ancestors, which rules out dropping a
		/// control into itself or its own descendant.
		/// </summary>
		private bool targetContainerIsChild(IContainerControl targetContainer, ReportControl rc)
		{
			ReportControl tempControl = targetContainer as ReportControl;
			while (tempControl != null)
			{
				if (tempControl == rc)
				{
					return true;
				}
				tempControl = tempControl.Parent as ReportControl;
			}
			return false;
		}

		public override void MouseUp(MouseModeArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				ReportControl subc = GetCurrentControl(e.Location);
				mouseDownIsNotHandled = false;
				if (!Selection.Selection.Contains(subc))
					Selection.Select(subc);
			}
			// A plain click with the press still pending resolves here: the cycle advances so
			// repeated clicks go deeper into stacked controls.
			if ((e.Clicks == 1) && mouseDownIsNotHandled && e.Button != MouseButtons.Right)
			{
				ReportControl subc = GetNextControl(e.Location);
				mouseDownIsNotHandled = false;
				SaveSelectedControl(Selection.Main);
				SwitchSelect(subc);
			}
			if (lassoMode)
			{
				toSelection = new Point(e.X, e.Y);
				// A lasso with no size only selects the page, and only if the release point is on
				// it.
				if ((toSelection.X - fromSelection.X == 0) &&
					(toSelection.Y - fromSelection.Y == 0))
				{
					ReportControl control = ViewController.GetObjectAt(new Point(e.X, e.Y));
					if (control is Page)
						Selection.Select(control);
				}
				else
				{
					toSelection = new PointF(e.X, e.Y);
					SelectObjects(!((e.Keys & Keys.Shift) != 0));
				}
				lassoMode = false;
			}
			if (drag)
			{
				if (dragMode == DragMode.Move)
				{
					CompositeCommand ccm = new CompositeCommand();

					bool moveBetweenControlls = true;
					// The main control's parent is the source container, null when the page itself
					// is main.
					IContainerControl prevContainer = Selection.Main is Page ? null : Selection.Main.Parent as IContainerControl;
					IContainerControl newContainer = GetValidContainerAtPoint(Selection.Selection, e.Location);

					if (newContainer == prevContainer || newContainer == null)
						moveBetweenControlls = false;

					if (moveBetweenControlls)
					{
						foreach (ReportControl control in Selection.Selection)
						{
							// Reparenting is cancelled if any selected non-page control has a
							// parent other than prevContainer, or if the target lies inside a
							// selected control.
							if (!(control is Page) && control.Parent != prevContainer || targetContainerIsChild(newContainer, control))
								moveBetweenControlls = false;
						}
					}

					newContainer = (moveBetweenControlls) ? newContainer : prevContainer;

					ReportControlCollection rcCollection = new ReportControlCollection();

					if(newContainer != null)
					{
						// Ctrl with a non-zero offset copies. Each control is written and read
						// back through XSerializationManager to get an independent instance. The
						// copies become the selection, so the shift below moves the copies.
						if ((e.Keys & Keys.Control) != 0 && shift.Length != 0)
						{
							foreach (ReportControl control in Selection.MainSelection)
							{
								if (!(control is Page))
								{
									StringWriter writer = new StringWriter();
									XSerializationManager.Write(control, writer);

									string str = writer.GetStringBuilder().ToString();
									ReportControl rc = (ReportControl)XSerializationManager.Read(new StringReader(str));
									rcCollection.Add(rc);
								}
							}
							InsertReportControls(rcCollection, newContainer, ccm);
						}
						else if(moveBetweenControlls)
						{
							foreach (ReportControl control in Selection.Selection)
							{
								if (!(control is Page))
									rcCollection.Add(control);
							}
							// Each DeleteCommand is created before the removal so it records the
							// control's original index; the adds then append in selection order.
							foreach (ReportControl control in rcCollection)
							{
								ccm.Commands.Add(new Reporting.CommandModel.DeleteCommand(control, prevContainer.Controls, prevContainer.Controls.IndexOf(control)));
								prevContainer.Controls.Remove(control);
							}
							foreach	(ReportControl control in rcCollection)
							{
								ccm.Commands.Add(new Reporting.CommandModel.AddCommand(control, newContainer.Controls, newContainer.Controls.Count));
								newContainer.Controls.Add(control);
							}
						}
					}
					// Converts the offset from the old container's coordinates to the new one's by
					// adding the old ancestors' locations and subtracting the new ones'. With old
					// at (100,50) and new at (20,10), both directly on the page, a shift of (5,5)
					// becomes (85,45).
					if (moveBetweenControlls)
					{
						ReportControl tmp = prevContainer as ReportControl;
						while (!(tmp is Page))
						{
							shift += tmp.Location;
							tmp = tmp.Parent as ReportControl;
						}
						tmp = newContainer as ReportControl;
						while (!(tmp is Page))
						{
							shift -= tmp.Location;
							tmp = tmp.Parent as ReportControl;
						}
					}
					if (shift.IsEmpty == false)
					{
						Selection.MoveAllSelection(firstLocation + shift);
						foreach (ReportControl control in Selection.Selection)
						{
							// Each command records the moved location as the new value and
							// location minus shift as the old one.
							ccm.Commands.Add(new Reporting.CommandModel.ChangePropertyCommand(control, "Location", control.Location, control.Location - shift));
						}
					}
					// All deletes, adds and location changes go in as one composite command, so a
					// single undo reverts the whole drop.
					if (ccm.Commands.Count > 0)
					{
						Designer.AddCommand(ccm);
					}
					shift = new Vector();
				}
				else
				{
					if (resizeRectOld != resizeRect)
					{
						// The bounds applied (snapped to the grid), not the raw drag rectangle, so a redo
						// restores what the user saw.
						Designer.AddCommand(new Reporting.CommandModel.ChangePropertyCommand(Selection.Main, "Bounds", Selection.Main.Bounds, resizeRectOld));
					}
				}
				drag = false;
			}

			else // если кнопка была нажата но драг не начинался
			{
				if (e.Button == MouseButtons.Right)
				{
					Designer.ShowContextMenu(Designer.GetContextMenuLocation(e.Location));
				}
			}
			// Runs after every release, whatever the gesture was.
			Designer.LayoutBands();
			Designer.UpdateView();
			}

		/// <summary>
		/// The lasso is a dotted rectangle built from the two corners. Each selected non-page
		/// control gets a hatched ghost offset by shift, turned back into screen pixels with
		/// ScaleFactor and zoom. Red guide lines run across the whole client area at the ghost's
		/// edges.
		/// </summary>
		public override void OnPaint( PaintEventArgs e )
		{
			if (lassoMode)
			{
				using (Pen pn = new Pen(Color.Black))
				{
					pn.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
					float x1 = Math.Min(fromSelection.X, toSelection.X);
					float y1 = Math.Min(fromSelection.Y, toSelection.Y);
					float width = Math.Abs(toSelection.X - fromSelection.X);
					float height = Math.Abs(toSelection.Y - fromSelection.Y);
					e.Graphics.DrawRectangle(pn, x1, y1, width, height);
				}
			}

			if (drag)
			{
				foreach (ReportControl control in Selection.Selection)
					if (!(control is Page))
					{
						VectorRectangle rect = ViewController.ObjectBounds2Screen(control);
						Vector screenShift = new Vector(shift.X * GarteTo.Reporting.View.ViewController.ScaleFactor * ViewController.Zoom.Scale,
							shift.Y * GarteTo.Reporting.View.ViewController.ScaleFactor  *ViewController.Zoom.Scale );
						rect.Location +=  screenShift;
						using (HatchBrush br = new HatchBrush(HatchStyle.Percent25, Color.FromArgb(128, Color.Black), Color.FromArgb(128, Color.White)))
						{
							e.Graphics.FillRectangle(br, rect);
						}
						e.Graphics.DrawLine(Pens.Red, (float)rect.Left, 0, (float)rect.Left, ViewController.ClientSize.Height);
						e.Graphics.DrawLine(Pens.Red, (float)rect.Right, 0, (float)rect.Right, ViewController.ClientSize.Height);
						e.Graphics.DrawLine(Pens.Red, 0, (float)rect.Top, ViewController.ClientSize.Width, (float)rect.Top);
						e.Graphics.DrawLine(Pens.Red, 0, (float)rect.Bottom, ViewController.ClientSize.Width, (float)rect.Bottom);
					}
			}
		}

		/// <summary>
		/// Copies only Designer and controlType into a fresh instance, so gesture state and the pen
		/// cursor are not carried over.
		/// </summary>
		public override DesignerMouseMode Clone()
		{
			SelectMouseMode item = new SelectMouseMode();
			item.Designer = Designer;
			item.controlType = controlType;
			return item;
		}
		#endregion
	}
}
