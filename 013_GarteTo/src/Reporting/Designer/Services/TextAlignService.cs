/*
 * Moves the text alignment of every control selected in the report designer to the left, centre or
 * right column, keeping its top, middle or bottom row. ApplyAlign reads each control's TextAlign
 * through the PropertyAssignerService and works out the new value. It then writes that value back
 * through the same service, passing one shared composite command. Only after all controls are
 * handled is the composite given to the designer and the view refreshed, so the whole selection
 * changes in one step.
 */
using GarteTo.Reporting.Designer;
using GarteTo.Reporting.DOM;
using System.Drawing;

namespace GarteTo.Reporting.Designer.Services
{
	internal class TextAlignService
    {
        /// <summary>
        /// Names the target column only; the vertical row of the current alignment is never changed
        /// by ApplyAlign.
        /// </summary>
        public enum Direction { left, center, right }

        public void ApplyAlign(ReportDesigner designer, Direction direction, PropertyAssignerService assignService)
        {
            // One composite is shared by every control in the loop, so all the changes are
            // gathered into a single command.
            CommandModel.CompositeCommand cmd = new CommandModel.CompositeCommand();
            foreach (ReportControl control in designer.Selection.Selection)
            {
                // The old-value delegate returns its argument unchanged, so the value read is the
                // control's current TextAlign as it stands.
                object value = assignService.GetPropertyValue("TextAlign", typeof(ContentAlignment), new ReportDesigner.GetOldValueMethod(delegate(object oldVal) { return oldVal; }), control);

                // A null value skips the control entirely, so no assignment is attempted for it
                // and nothing is added to the composite on its behalf.
                if (value != null)
                {
                    ContentAlignment alignment = (ContentAlignment)value;
                    // Starting from the current value means a control already in the target column
                    // is written back unchanged. The same holds for a value matching none of the
                    // nine cases below. Example: MiddleRight with Direction.center becomes
                    // MiddleCenter, while MiddleRight with Direction.right stays MiddleRight.
                    ContentAlignment newVal = alignment;
                    // Each outer case fixes the row (Top, Middle or Bottom) and its inner switch
                    // picks the column. The direction equal to the current column has no inner
                    // case, so it falls through and keeps the value.
                    switch (alignment)
                    {
                        case ContentAlignment.TopLeft:
                            switch (direction)
                            {
                                case Direction.center:
                                    newVal = ContentAlignment.TopCenter;
                                    break;
                                case Direction.right:
                                    newVal = ContentAlignment.TopRight;
                                    break;
                            }
                            break;
                        case ContentAlignment.TopCenter:
                            switch (direction)
                            {
                                case Direction.left:
                                    newVal = ContentAlignment.TopLeft;
                                    break;
                                case Direction.right:
                                    newVal = ContentAlignment.TopRight;
                                    break;
                            }
                            break;
                        case ContentAlignment.TopRight:
                            switch (direction)
                            {
                                case Direction.left:
                                    newVal = ContentAlignment.TopLeft;
                                    break;
                                case Direction.center:
                                    newVal = ContentAlignment.TopCenter;
                                    break;
                            }
                            break;
                        case ContentAlignment.MiddleLeft:
                            switch (direction)
                            {
                                case Direction.center:
                                    newVal = ContentAlignment.MiddleCenter;
                                    break;
                                case Direction.right:
                                    newVal = ContentAlignment.MiddleRight;
                                    break;
                            }
                            break;
                        case ContentAlignment.MiddleCenter:
                            switch (direction)
                            {
                                case Direction.left:
                                    newVal = ContentAlignment.MiddleLeft;
                                    break;
                                case Direction.right:
                                    newVal = ContentAlignment.MiddleRight;
                                    break;
                            }
                            break;
                        case ContentAlignment.MiddleRight:
                            switch (direction)
                            {
                                case Direction.left:
                                    newVal = ContentAlignment.MiddleLeft;
                                    break;
                                case Direction.center:
                                    newVal = ContentAlignment.MiddleCenter;
                                    break;
                            }
                            break;
                        case ContentAlignment.BottomLeft:
                            switch (direction)
                            {
                                case Direction.center:
                                    newVal = ContentAlignment.BottomCenter;
                                    break;
                                case Direction.right:
                                    newVal = ContentAlignment.BottomRight;
                                    break;
                            }
                            break;
                        case ContentAlignment.BottomCenter:
                            switch (direction)
                            {
                                case Direction.left:
                                    newVal = ContentAlignment.BottomLeft;
                                    break;
                                case Direction.right:
                                    newVal = ContentAlignment.BottomRight;
                                    break;
                            }
                            break;
                        case ContentAlignment.BottomRight:
                            switch (direction)
                            {
                                case Direction.left:
                                    newVal = ContentAlignment.BottomLeft;
                                    break;
                                case Direction.center:
                                    newVal = ContentAlignment.BottomCenter;
                                    break;
                            }
                            break;
                    }
                    // The new-value delegate ignores the old value and returns newVal as given.
                    // Passing cmd lets the service put this control's change into the shared
                    // composite.
                    assignService.SetPropertyValue("TextAlign", typeof(ContentAlignment), new ReportDesigner.GetNewValueMethod(delegate(object oldO, object newO) { return newO; }), designer, newVal, control, cmd);
                }
            }
            // An empty composite is not passed to the designer. A selection that produced no
            // commands therefore gets neither a new designer command nor a redraw.
            if (cmd.Commands.Count > 0)
            {
                // The designer is handed the composite once for the whole selection, and the view
                // is updated only afterwards, once all values are set.
                designer.AddCommand(cmd);
                designer.UpdateView();
            }
        }
	}
}
