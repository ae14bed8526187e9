/*
 * A Label that keeps a linked control placed beside it as the label is resized. In left-to-right
 * layouts, a right-anchored link is shifted by the label's width change and resized by the
 * opposite amount, so its right edge stays fixed and its width never drops below ControlMinWidth.
 * Any other link is moved to the label's right edge. The label subscribes to the link's Disposed
 * event to drop the reference, and Dispose clears the link so the handler is removed.
 */
using System;

namespace GarteTo.Framework.Windows.Forms
{
    using System.ComponentModel;
    using System.Drawing;
	using System.Windows.Forms;

    using GarteTo.Framework.Drawing;

    /// <summary>
	/// Represents the Label control with an associated control.
	/// </summary>
    [ToolboxItem(false), System.Runtime.InteropServices.ComVisible(true)]
    public class AdvancedLabel : System.Windows.Forms.Label
	{
		protected override void Dispose(bool disposing)
		{
            if (disposing)
			{
				// Going through the setter unhooks the Disposed handler from the link.
				LinkControl = null;
			}
			base.Dispose (disposing);
		}

		private Control linkControl;
		/// <summary>
		/// Gets or sets the linked control.
		/// </summary>
		public Control LinkControl
		{
			get { return linkControl; }
			set
			{
				// Assigning the same control does nothing; otherwise the old link is unhooked
				// before the new one is hooked.
				if (linkControl != value)
				{
					if (linkControl != null)
					{
						RemoveEvents();
					}
					linkControl = value;
					if (linkControl != null)
					{
						AddEvents();
					}
				}
			}
		}

		private int controlMinWidth;
		/// <summary>
		/// Gets or sets a minimum width of the linked control.
		/// </summary>
		public int ControlMinWidth
		{
			get { return controlMinWidth; }
			set { controlMinWidth = value; }
		}

		private void AddEvents()
		{
            this.LinkControl.Disposed += this.LinkControl_Disposed;
		}

		private void RemoveEvents()
		{
			this.LinkControl.Disposed -= this.LinkControl_Disposed;
		}

        /// <summary>
        /// -1 means no width has been recorded yet, so the first ChangeBounds uses the current
        /// width and moves nothing.
        /// </summary>
        private int oldWidth = -1;
        /// <summary>
        /// Guards against re-entry if moving the link causes this label to be resized again.
        /// </summary>
        private bool inResize;
		/// <summary>
		/// Changes bound of linked control.
		/// </summary>
		/// <remarks>
		/// If Width of Label is decreased then changed bound of linked control for that
		/// Width of linked control is decreased but not lower bound (<see cref="ControlMinWidth"/>).
		/// If Width of Label is increased then changed bound of linked control for that
		/// Width of linked control is decreased.
		/// </remarks>
		private void ChangeBounds()
		{
			if ((LinkControl != null) && (!inResize))
			{
                if (oldWidth == -1)
                {
                    oldWidth = this.Width;
                }

				inResize = true;
                // In right-to-left layouts the link is left alone, but oldWidth is still updated.
                if (this.RightToLeft == RightToLeft.No)
                {
                    if ((this.LinkControl.Anchor & AnchorStyles.Right) != AnchorStyles.None)
                    {
                        // Example: the label grows from 80 to 100, so deltaX is 20, and a 120-wide
                        // link moves 20 right and becomes 100 wide. If the link is 60 wide with a
                        // minimum of 50, deltaX is limited to 10.
                        int deltaX = this.Width - this.oldWidth;
                        if ((this.LinkControl.Width - deltaX) < this.ControlMinWidth)
                        {
                            deltaX = this.LinkControl.Width - this.ControlMinWidth;
                        }

                        this.LinkControl.Location = (Point)(new Vector(this.LinkControl.Location) + new Vector(deltaX, 0));
                        this.LinkControl.Size = (Size)(new Vector(this.LinkControl.Size) + new Vector(-deltaX, 0));
                    }
                    else if ((this.LinkControl.Anchor & AnchorStyles.Right) == AnchorStyles.None)
                    {
                        // Keeps the link's Top and places its left edge at the label's right edge.
                        this.LinkControl.Location = (Point)new Vector(this.Left + this.Width, this.LinkControl.Top);
                    }
                }

                this.oldWidth = this.Width;
                this.inResize = false;
			}
		}

		protected override void OnResize(System.EventArgs e)
		{
			base.OnResize(e);
			// Runs after the base call, once Width already holds the new size.
			ChangeBounds();
		}

		private void LinkControl_Disposed(object sender, System.EventArgs e)
		{
			// Clearing through the setter unhooks the handler from the disposed control.
			LinkControl = null;
		}
	}
}
