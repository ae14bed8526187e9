/*
 * Adds to the base control a display rectangle in the control's own coordinates and an option to
 * stretch the rendered height. When GrowToBottom is set, GrowRenderHeight raises RenderHeight so
 * that the control reaches the parent's render height.
 */
using GarteTo.Framework.Drawing;
using System.ComponentModel;
using GarteTo.Framework.Localization;
using GarteTo.Reporting.Rendering;
using System.Drawing;
using GarteTo.Framework.Serialization;

namespace GarteTo.Reporting.DOM
{
	/// <summary>
	/// Represents a control which is rendered to the final document as a measurable shape.
	/// </summary>
	public class VisualControl : ReportControl
    {
        #region DisplayRectangle

        [Browsable(false)]
        public RectangleF DisplayRectangle
        {
            // The origin is (0,0) with the control's Size, so the rectangle is in the control's
            // own coordinates rather than its parent's.
            get { return new RectangleF(new PointF(0, 0), Size); }
        }
        #endregion

        #region GrowToBottom

        private bool growToBottom = false;

        [XSerializable]
        [ReportBindable]
        [LocalizableDescription("Reporting.Descriptions", "VisualControl.GrowToBottom",
             "Indicates whether the control's rendered size should be extended to the bottom of the parent band regardless of the control's size in the template.")]
        [DefaultValue(false)]
        [Category("Render")]
        public bool GrowToBottom
        {
            get { return growToBottom; }
            set { growToBottom = value; }
        } 
        #endregion

        #region GrowRenderHeight method

        public override void GrowRenderHeight(double parentRenderHeight)
        {
            if (GrowToBottom)
            {
                Vector myLoc = this.Location;
                double myBottom = myLoc.Y + RenderHeight;
                // Only enlarges, never shrinks. Example: Y of 10, RenderHeight of 20 and a parent
                // height of 50 give a bottom of 30, so RenderHeight becomes 40; when the bottom
                // already reaches the parent height, nothing changes.
                if (myBottom < parentRenderHeight)
                    RenderHeight = parentRenderHeight - Location.Y;
            }
        } 
        #endregion
     }
}
