/*
 * Implements the designer's arrange commands: aligning, making sizes equal and spacing controls
 * evenly. Each operation changes the controls directly and records a ChangePropertyCommand holding
 * the new and old value for undo. That is why each old value is read before the property is
 * assigned. The private Min, Max, Length and Distance helpers serve only the even-spacing
 * operation, and every public method finishes with designer.UpdateView.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using GarteTo.Reporting.CommandModel;
using GarteTo.Reporting.DOM;
using GarteTo.Reporting.Rendering;
using GarteTo.Reporting.Designer;
using System.Drawing.Design;
using GarteTo.Framework;
using GarteTo.Framework.Drawing;
using System.Drawing;

namespace GarteTo.Reporting.Designer.Services
{    
    class ArrangeService
    {
        enum AlignmentType
        {
            AlignLeft, AlignCenter, AlignRight, AlignTop, AlignMiddle, AlignBottom
        }

        /// <summary>
        /// Chooses which dimensions ApplySelectionSameResize copies from the base control.
        /// </summary>
        public enum ResizeMode
        {
            SameWidth,
            SameHeight,
            SameSize
        }

        /// <summary>
        /// The whole alignment is wrapped between BeginCommand and EndCommand so that its
        /// per-control commands group together. The results are written back by index, so
        /// Aligner.Align is relied on to return rectangles in the same order as the input.
        /// </summary>
        public void ApplyAlignment(ReportControlCollection reportControlCollection, AlignAction type, Direction direction, ReportDesigner designer)
        {
            designer.BeginCommand();

            VectorRectangle[] r = new VectorRectangle[reportControlCollection.Count];
            for(int i = 0; i < reportControlCollection.Count; i++) 
            {
                r[i] = reportControlCollection[i].PageBounds;
            }

            // The alignment reference is the bounds of the current selection, not the bounds of
            // the collection passed in.
            VectorRectangle bounds = designer.Selection.SelectionBounds;
            VectorRectangle[] alignedR;

            // The action goes in the first action slot for Direction.X and in the second for any
            // other direction. AlignAction.None fills the other slot so that only one axis
            // changes.
            if (direction == Direction.X)
            {
                alignedR = Aligner.Align(r, type, AlignAction.None, bounds);
            }
            else
            {
                alignedR = Aligner.Align(r, AlignAction.None, type, bounds);
            }

            for (int i = 0; i < alignedR.Length; i++)
            {
                // The old value is read from PageBounds before the next statement overwrites it.
                // Reversing the two steps would record the new bounds as the undo value.
                designer.AddCommand(new ChangePropertyCommand(
                    reportControlCollection[i],
                    "PageBounds",
                    alignedR[i],
                    reportControlCollection[i].PageBounds)
                    );

                reportControlCollection[i].PageBounds = alignedR[i];
            }

            designer.EndCommand();
            designer.UpdateView();

            return;
        }

        public void ApplySelectionSameResize(ResizeMode mode, ReportDesigner designer)
        {
            // Requires a document and at least two selected objects. A single or empty selection
            // does nothing.
            if (designer.Document != null && !designer.Selection.IsEmpty && !designer.Selection.IsSingle)
            {
                ReportControl baseControl = null;

                // When the main selection is a container, the size source is the first selected
                // non-container with a non-empty size. If there is none, no resize happens.
                if (designer.Selection.Main is ContainerControl)
                {
                    foreach (ReportControl control in designer.Selection.SelectedObjects)
                        if (!(control is ContainerControl) && control.Size.IsEmpty == false)
                        {
                            baseControl = control;
                            break;
                        }
                }
                else
                {
                    baseControl = designer.Selection.Main;
                }

                if (baseControl != null)
                {
                    Vector newSize = baseControl.Size;

                    switch (mode)
                    {
                        // Containers are skipped. For example, a base size of 50x20 turns a 30x10
                        // control into 50x10.
                        case ResizeMode.SameWidth:
                            {
                                CompositeCommand compositeCommand = new CompositeCommand();

                                foreach (ReportControl control in designer.Selection.SelectedObjects)
                                {
                                    if (!(control is ContainerControl))
                                    {
                                        Vector controlNewSize = new Vector(newSize.Width, control.Size.Height);
                                        ChangePropertyCommand changePropertyCommand = new ChangePropertyCommand(control, "Size", controlNewSize, control.Size);
                                        compositeCommand.Commands.Add(changePropertyCommand);
                                        control.Size = controlNewSize;
                                    }
                                }

                                // An empty composite is not added to the undo history. That
                                // happens when every selected object is a container.
                                if (compositeCommand.Commands.Count > 0)
                                    designer.AddCommand(compositeCommand);

                            } break;
                        case ResizeMode.SameHeight:
                            {
                                CompositeCommand compositeCommand = new CompositeCommand();

                                foreach (ReportControl control in designer.Selection.SelectedObjects)
                                {
                                    if (!(control is ContainerControl))
                                    {
                                        Vector controlNewSize = new Vector(control.Size.Width, newSize.Height);
                                        ChangePropertyCommand changePropertyCommand = new ChangePropertyCommand(control, "Size", controlNewSize, control.Size);
                                        compositeCommand.Commands.Add(changePropertyCommand);
                                        control.Size = controlNewSize;
                                    }
                                }

                                if (compositeCommand.Commands.Count > 0)
                                    designer.AddCommand(compositeCommand);

                            } break;
                        // Delegates to the designer's selection-wide property setter with the base
                        // control's whole size, instead of building commands here.
                        case ResizeMode.SameSize:
                            {
                                designer.SetSelectionPropertyValue("Size", typeof(Vector), newSize);

                            } break;
                    }

                    designer.UpdateView();
                }
            }
        }

        /// <summary>
        /// Returns the smallest left or top coordinate among the controls. For an empty collection
        /// it returns double.MaxValue.
        /// </summary>
        private double MinReportControlBorder(ReportControlCollection rcCollection, Direction direction)
        {
            double minPoint = double.MaxValue;
            foreach (ReportControl rc in rcCollection)
            {
                if (direction == Direction.X)
                {
                    if (minPoint > rc.Location.X)
                        minPoint = rc.Location.X;
                }
                else
                {
                    if (minPoint > rc.Location.Y)
                        minPoint = rc.Location.Y;

                }
            }
            return minPoint;
        }

        /// <summary>
        /// Returns the largest right or bottom edge, computed as location plus size. For an empty
        /// collection it returns double.MinValue.
        /// </summary>
        private double MaxReportControlBorder(ReportControlCollection rcCollection, Direction direction)
        {
            double maxPoint = double.MinValue;
            foreach (ReportControl rc in rcCollection)
            {
                if (direction == Direction.X)
                {
                    if (maxPoint < (rc.Location.X + rc.Size.X))
                        maxPoint = rc.Location.X + rc.Size.X;
                }
                else
                {
                    if (maxPoint < (rc.Location.Y + rc.Size.Y))
                        maxPoint = rc.Location.Y + rc.Size.Y;
                }
            }
            return maxPoint;
        }

        /// <summary>
        /// Measures the span from the nearest near edge to the farthest far edge. Controls at X=0
        /// (width 10) and X=100 (width 20) give 120.
        /// </summary>
        private double ReportControlAvailableSpace(ReportControlCollection rcCollection, Direction direction)
        {
            return MaxReportControlBorder(rcCollection, direction) - MinReportControlBorder(rcCollection, direction);
        }

        /// <summary>
        /// Sums the controls' sizes along one axis, without regard to overlap.
        /// </summary>
        private double ReportControlLength(ReportControlCollection rcCollection, Direction direction)
        {
            double rcLength = 0.0;
            foreach (ReportControl rc in rcCollection)
            {
                if (direction == Direction.X)
                    rcLength += rc.Size.X;
                else
                    rcLength += rc.Size.Y;
            }
            return rcLength;
        }

        /// <summary>
        /// Gives the equal gap that makes the sizes fill the span. For widths 10, 10 and 20 in a
        /// span of 120, the gap is (120-40)/2 = 40. A count of 1 would divide by zero, which is why
        /// callers return early below two controls. Overlapping controls can yield a negative gap.
        /// </summary>
        private double CalculateNewDistance(ReportControlCollection rcCollection, Direction direction)
        {
            return (ReportControlAvailableSpace(rcCollection, direction) - ReportControlLength(rcCollection, direction)) / 
                (rcCollection.Count - 1);
        }

        /// <summary>
        /// Sorts in ascending order of X. Ties return 0, so their order after List.Sort is not
        /// defined.
        /// </summary>
        private int XLocationComparer(ReportControl a, ReportControl b)
        {
            if (a.Location.X > b.Location.X)
                return 1;
            else if (a.Location.X < b.Location.X)
                return -1;
            return 0;
        }

        private int YLocationComparer(ReportControl a, ReportControl b)
        {
            if (a.Location.Y > b.Location.Y)
                return 1;
            else if (a.Location.Y < b.Location.Y)
                return -1;
            return 0;
        }
        
        /// <summary>
        /// The first control in sorted order stays in place. Each following control is moved to the
        /// previous control's far edge plus the gap, keeping its other coordinate. For controls at
        /// X=0, 30 and 100 with widths 10, 10 and 20, the gap is 40, so the second moves to 50 and
        /// the third stays at 100.
        /// </summary>
        public void ApplyDistributeDistance(Direction direction, ReportDesigner designer)
        {
            CompositeCommand compositeCommand = new CompositeCommand();

            ReportControlCollection rcCollection = designer.Selection.Selection;
            List<ReportControl> rcList = new List<ReportControl>();
            foreach (ReportControl rc in rcCollection)
                rcList.Add(rc);
            
            // Returns before any change or command when fewer than two controls are selected. That
            // also protects CalculateNewDistance from dividing by zero.
            if (rcList.Count < 2)
                return;

            // The gap is computed from the original positions, before the loop moves anything.
            double distance = CalculateNewDistance(rcCollection, direction);

            switch (direction)
            {
                case Direction.X:
                    {
                        rcList.Sort(XLocationComparer);
                        double newXLocation = rcList[0].Location.X + rcList[0].Size.X;

                        for (int i = 1; i < rcList.Count; i++)
                        {
                            Vector newPoint = new Vector(newXLocation + distance, rcList[i].Location.Y);
                            compositeCommand.Commands.Add(new ChangePropertyCommand(rcList[i], "Location", newPoint, rcList[i].Location));
                            rcList[i].Location = newPoint;
                            // The next position is taken from the control just moved, so each gap
                            // is measured from the updated far edge.
                            newXLocation = rcList[i].Location.X + rcList[i].Size.X;
                        }
                    } break;
                case Direction.Y:
                    {
                        rcList.Sort(YLocationComparer);
                        double newYLocation = rcList[0].Location.Y + rcList[0].Size.Y;

                        for (int i = 1; i < rcList.Count; i++)
                        {
                            Vector newPoint = new Vector(rcList[i].Location.X, newYLocation + distance);
                            compositeCommand.Commands.Add(new ChangePropertyCommand(rcList[i], "Location", newPoint, rcList[i].Location));
                            rcList[i].Location = new Vector(rcList[i].Location.X, newYLocation + distance);
                            newYLocation = rcList[i].Location.Y + rcList[i].Size.Y;
                        }
                    } break;
            }

            // The composite always holds at least one command here, because two or more controls
            // were required above.
            designer.AddCommand(compositeCommand);
            designer.UpdateView();
        }
    }
}
