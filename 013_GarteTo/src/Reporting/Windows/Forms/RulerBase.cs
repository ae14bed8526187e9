/*
 * Base ruler control that holds page geometry, scale and selection values and leaves the drawing
 * to a subclass override of Draw. Each numeric and selection setter ignores an unchanged value and
 * otherwise calls InternalInvalidate, which repaints at once or, between BeginUpdate and
 * EndUpdate, records that a repaint is owed, so several properties can change with one repaint.
 * The color properties are plain auto-properties and trigger no repaint themselves.
 */
#region using directives

using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

#endregion

namespace GarteTo.Reporting.Windows.Forms
{
	[ToolboxItem(false)]
	internal class RulerBase : Control
	{
		protected const int BorderWidth = 0;

		public RulerBase()
		{
			SetStyle(ControlStyles.ResizeRedraw, true);
			SetStyle(ControlStyles.DoubleBuffer, true);

			// Default colors are set here; changing them later does not invalidate the control.
			BackgroundColor = Color.FromArgb(212, 208, 200);
            MarginBorderColor = Color.FromArgb(237, 232, 225);
            MarginColor = Color.FromArgb(234, 230, 222);
			PageContentBorderColor = Color.FromArgb(234, 230, 222);
			TextColor = Color.Black;
		}

		#region Properties

		[DefaultValue(0), Category("Appearance")]
		public int FreeSpace
		{
			get { return freeSpace; }
			set
			{
				// An exact-equality guard means setting the same value causes no repaint; the
				// other setters follow this pattern.
				if (value == freeSpace)
					return;
				freeSpace = value;
				InternalInvalidate();
			}
		}

		[Category("Appearance")]
		public double StartPage
		{
			get { return startPage; }
			set
			{
				if (value == startPage)
					return;
				startPage = value;
				InternalInvalidate();
			}
		}

		[Category("Appearance")]
		public double PageLenght
		{
			get { return pageLenght; }
			set
			{
				if (value == pageLenght)
					return;
				pageLenght = value;
				InternalInvalidate();
			}
		}

		[Category("Appearance")]
		public double NearMargin
		{
			get { return nearMargin; }
			set
			{
				if (value == nearMargin)
					return;
				nearMargin = value;
				InternalInvalidate();
			}
		}

		[Category("Appearance")]
		public double FarMargin
		{
			get { return farMargin; }
			set
			{
				if (value == farMargin)
					return;
				farMargin = value;
				InternalInvalidate();
			}
		}

		[Category("Appearance")]
		public double UnitSize
		{
			get { return unitSize; }
			set
			{
				if (value == unitSize)
					return;
				unitSize = value;
				InternalInvalidate();
			}
		}

		[Category("Appearance")]
		public double Step
		{
			get { return step; }
			set
			{
				if (value == step)
					return;
				step = value;
				InternalInvalidate();
			}
		}

		[Category("Appearance")]
		public int Divisions
		{
			get { return divisions; }
			set
			{
				if (value == divisions)
					return;
				divisions = value;
				InternalInvalidate();
			}
		}

		[DefaultValue(false), Category("Appearance")]
		public bool SelectionVisible
		{
			get { return selectionVisible; }
			set
			{
				if (value == selectionVisible)
					return;
				selectionVisible = value;
				InternalInvalidate();
			}
		}

		[Category("Appearance")]
		public double SelectionStart
		{
			get { return selectionStart; }
			set
			{
				if (value == selectionStart)
					return;
				selectionStart = value;
				InternalInvalidate();
			}
		}

		[Category("Appearance")]
		public double SelectionEnd
		{
			get { return selectionEnd; }
			set
			{
				if (value == selectionEnd)
					return;
				selectionEnd = value;
				InternalInvalidate();
			}
		}

		[Browsable(false)]
		public Color BackgroundColor { get; set; }

		[Browsable(false)]
		public Color MarginBorderColor { get; set; }

		[Browsable(false)]
		public Color MarginColor { get; set; }

		[Browsable(false)]
		public Color PageContentBorderColor { get; set; }

		[Browsable(false)]
		public Color TextColor { get; set; }

		#endregion

		#region Overrides

		/// <summary>
		/// Empty by default; subclasses render the ruler here.
		/// </summary>
		protected virtual void Draw(PaintEventArgs e) { }

		protected override void OnPaint(PaintEventArgs e)
		{
			// Any exception from Draw is swallowed, so base.OnPaint still runs and raises the
			// Paint event.
			try
			{
				Draw(e);
			}
			catch 
			{						
			}
			base.OnPaint(e);
		}

		#endregion

		#region Invalidate

		protected void InternalInvalidate()
		{
			// With no update in progress, repaint now and clear the pending flag; otherwise only
			// remember that a repaint is owed.
			if (updateCount == 0)
			{
				Invalidate();
				delayedInvalidate = false;
			}
			else
				delayedInvalidate = true;
		}

		#endregion

		#region Begin/End update

		public void BeginUpdate()
		{
		    updateCount++;
		}

		public void EndUpdate()
		{
			// Example: after two BeginUpdate calls and a property change, the first EndUpdate
			// leaves the count at 1, so InternalInvalidate only re-marks the delay; the second
			// brings it to 0 and invalidates.
			updateCount--;
			if (delayedInvalidate)
				InternalInvalidate();
		}

		#endregion

		#region Fields

		private int freeSpace;

		private double startPage;
		private double pageLenght;
		private double nearMargin;
		private double farMargin;

		private double unitSize;
		private double step;
		private int divisions;

		private bool selectionVisible;
		private double selectionStart;
		private double selectionEnd;

		/// <summary>
		/// Nesting depth of BeginUpdate calls; a nonzero value defers repaints.
		/// </summary>
		private int updateCount;
		/// <summary>
		/// Set when a repaint was requested during an update and has not yet been issued.
		/// </summary>
		private bool delayedInvalidate;

		#endregion
	}
}
