/*
 * Tracks a drag of one report-tree node onto another and decides whether and where the dragged
 * control may land. Boolean state is kept as bits of one DragDropProperties field next to the
 * dragged, target and highlighted nodes. GetCursor runs on each mouse move: it highlights the node
 * under the pointer and rules out drops onto the dragged node's parent or subtree. It then works
 * out a top, middle or bottom zone, checks container rules and returns the matching insert cursor.
 * GetTargetContainer and GetTargetPosition turn the chosen zone into a parent and an index.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GarteTo.Reporting.CommandModel;
using GarteTo.Reporting.DOM;
using GarteTo.Framework;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Localization;
using GarteTo.Reporting.View;
using IContainerControl = GarteTo.Reporting.DOM.IContainerControl;

namespace GarteTo.Reporting.Designer
{
    [ExcludeDocumentation]
    public sealed class DragDropHelper
    {
        #region Constructor code
        /// <summary>
        /// Starts with every flag cleared, no nodes and the Middle position.
        /// </summary>
        internal DragDropHelper()
        {
            ResetDragDropParameters();
        }
        #endregion
       
        #region TreeView DragDrop Code

        internal bool IsDragDrop
        {
            set { this.SetDragDropFlags(value, DragDropProperties.IsDragDrop); }
            get { return (this.ddProps & DragDropProperties.IsDragDrop) == DragDropProperties.IsDragDrop; }
        }

        internal bool CanDrop
        {
            set { this.SetDragDropFlags(value, DragDropProperties.CanDrop); }
            get { return (this.ddProps & DragDropProperties.CanDrop) == DragDropProperties.CanDrop; }
        }

        internal bool IsDragNodePage
        {
            set { this.SetDragDropFlags(value, DragDropProperties.IsDragNodePage); }
            get { return (this.ddProps & DragDropProperties.IsDragNodePage) == DragDropProperties.IsDragNodePage; }
        }        

        internal bool IsDropNodeContainer
        {
            set { this.SetDragDropFlags(value, DragDropProperties.IsDropNodeContainer); }
            get { return (this.ddProps & DragDropProperties.IsDropNodeContainer) == DragDropProperties.IsDropNodeContainer; }
        }

        internal bool IsDropNodeValidContainer
        {
            set { this.SetDragDropFlags(value, DragDropProperties.IsDropNodeValidContainer); }
            get { return (this.ddProps & DragDropProperties.IsDropNodeValidContainer) == DragDropProperties.IsDropNodeValidContainer; }
        }

        internal TreeNode DragNode
        {
            get { return this.dragNode; }
            set 
            { 
                this.dragNode = value;
                // Dragging a Page turns on the page-only rules in PreCursor and CanMove.
                this.IsDragNodePage = dragNode != null ? value.Tag is Page : false;
            }
        }

        internal ReportControl DraggedControl
        {
            // Null when no node is dragged or its Tag is not a ReportControl.
            get { return GetReportControlFromTag(this.dragNode); }
        }

        internal TreeNode DropNode
        {
            get { return this.dropNode; }
            set { this.dropNode = value; }
        }

        internal ReportControl TargetControl
        {
            get { return GetReportControlFromTag(this.dropNode); }
        }

        /// <summary>
        /// Any button other than the left one ends the drag: the highlight is removed, the state
        /// cleared and the default cursor returned. With the left button down, dragNode must
        /// already be set, since its TreeView is read without a check.
        /// </summary>
        internal Cursor GetCursor(MouseEventArgs e)
        {            
            if (e.Button != System.Windows.Forms.MouseButtons.Left)
            {
                this.ResetVisualParameters();
                this.ResetDragDropParameters();
                return Cursors.Default;
            }
            else
            {
                Size imageSize = this.dragNode.TreeView.ImageList.ImageSize;
                int dragImageLeft = this.dragNode.Bounds.X - imageSize.Width;
                int dragImageTop = this.dragNode.Bounds.Y;
                int dragImageWidth = imageSize.Width + this.dragNode.Bounds.Width;
                int dragImageHeight = this.dragNode.Bounds.Height;
                Rectangle dragImageRectangle = new Rectangle(dragImageLeft, dragImageTop, dragImageWidth, dragImageHeight);

                // CanDrop is cleared first and only PreCursor sets it again, so each move starts
                // from a rejected drop.
                this.CanDrop = false;
                this.dropNode = this.dragNode.TreeView.GetNodeAt(e.Location);
                Cursor preCursor = this.PreCursor();
                
                this.IsDragDrop = true;

                // Restores the colors of the previously highlighted node once the pointer is over
                // a different node.
                if (this.selectedNode != null && !object.ReferenceEquals(this.dropNode, this.selectedNode))
                {
                    this.selectedNode.BackColor = this.dragNode.TreeView.BackColor;
                    this.selectedNode.ForeColor = this.dragNode.TreeView.ForeColor;
                }

                if (this.dropNode != null && !object.ReferenceEquals(this.dropNode, this.selectedNode))
                {
                    // Highlights the new target in yellow; the next move or ResetVisualParameters
                    // undoes this.
                    this.dropNode.BackColor = System.Drawing.Color.Yellow;
                }

                this.selectedNode = this.dropNode;

                // Keeps the dragged node selected while the pointer passes over other nodes.
                if (!object.ReferenceEquals(this.dragNode.TreeView.SelectedNode, this.dragNode))
                    this.dragNode.TreeView.SelectedNode = this.dragNode;

                // Either PreCursor rejected the drop or no node is under the pointer, so its
                // cursor is returned as is.
                if (!this.CanDrop || this.dropNode == null) 
                    return preCursor;
                
                this.SetCursorType(e.Location);
                // May clear CanDrop once the zone is known, for example for a move that would not
                // change sibling order.
                this.CanMove();

                if (!this.CanDrop)
                {
                    this.CanDrop = false;
                    preCursor = ReportCursors.InsertNo;
                    return preCursor;
                }
                
                if (!this.IsDropNodeValidContainer)
                {
                    this.CanDrop = false;
                    preCursor = ReportCursors.InsertNo;
                    return preCursor;
                }

                switch (this.cursorPosition)
                {
                    case CursorPosition.Top:
                        preCursor = ReportCursors.InsertBefore;
                        break;
                    case CursorPosition.Middle:
                        preCursor = ReportCursors.InsertInto;
                        break;
                    case CursorPosition.Bottom:
                        preCursor = ReportCursors.InsertBehind;
                        break;
                }

                return preCursor;
            }
        }

        /// <summary>
        /// The Middle zone over a container drops into that container; every other case drops
        /// beside the target, into its parent. Any exception, such as a null target control, yields
        /// null.
        /// </summary>
        internal ReportComponent GetTargetContainer()
        {
            ReportComponent targetContainer = null;
            try
            {
                targetContainer = (this.cursorPosition == CursorPosition.Middle) ? (this.IsDropNodeContainer) ? this.TargetControl : this.TargetControl.Parent : this.TargetControl.Parent;
            }
            catch { }
            return targetContainer;
        }

        /// <summary>
        /// Turns the target's index into an insert index: Top inserts before it, Middle and Bottom
        /// right after it. When both nodes share a parent and the dragged node comes first, one is
        /// subtracted because removing it shifts later items down. Example: dragging index 1 below
        /// index 3 gives 4, then 3.
        /// </summary>
        internal int GetTargetPosition(int indexTargetControl)
        {
            int intTargetPosition = (this.cursorPosition == CursorPosition.Top) ? indexTargetControl : ++indexTargetControl;
            if (object.ReferenceEquals(this.dragNode.Parent, this.dropNode.Parent) && this.dragNode.Parent.Nodes.IndexOf(this.dragNode) < this.dragNode.Parent.Nodes.IndexOf(this.dropNode))
                intTargetPosition--;

            return intTargetPosition;
        }

        internal void ResetDragDropParameters()
        {
            this.ddProps = 0;
            this.selectedNode = null;
            this.dragNode = null;
            this.dropNode = null;
            this.cursorPosition = CursorPosition.Middle;
        }

        /// <summary>
        /// Only the back color is restored here; GetCursor restores both colors when the pointer
        /// moves on.
        /// </summary>
        internal void ResetVisualParameters()
        {
            if (this.dragNode == null || this.dragNode.TreeView == null)
                return;

            if (this.selectedNode != null)
                this.selectedNode.BackColor = this.dragNode.TreeView.BackColor;
        }

        /// <summary>
        /// Rejects drops that no zone could make valid: no target, the dragged node's own parent,
        /// the dragged node or any of its descendants, and a Page dropped on a non-page. Otherwise
        /// it sets CanDrop and returns InsertBehind as a provisional cursor.
        /// </summary>
        private Cursor PreCursor()
        {                        
            if (this.dropNode == null) 
                return ReportCursors.InsertNo;            
            if (object.ReferenceEquals(this.dropNode, this.dragNode.Parent))
                return ReportCursors.InsertNo;
            // Walking up from the target finds the dragged node if the target lies in its subtree,
            // which would make a node its own ancestor.
            for (TreeNode buf = this.dropNode; buf != null; buf = buf.Parent)
                if (object.ReferenceEquals(buf, this.dragNode)) 
                    return ReportCursors.InsertNo;
            if (this.IsDragNodePage && !(this.dropNode.Tag is Page)) 
                return ReportCursors.InsertNo;
            
            this.CanDrop = true;
            return ReportCursors.InsertBehind;
        }

        /// <summary>
        /// Containers get three zones, other nodes two. Example: for a container 20 pixels high,
        /// partHeight is 10 and the quarter is 5. An offset below 5 is Top, above 15 is Bottom, and
        /// 5 to 15 is Middle. A non-container of the same height treats offsets up to 10 as Top.
        /// </summary>
        private void SetCursorType(Point locationCursor)
        {
            this.IsDropNodeContainer = this.TargetControl is IContainerControl;
            Rectangle bounds = this.dropNode.Bounds;
            int partHeight = bounds.Height / 2;

            if (IsDropNodeContainer)
            {
                int partForPosition = bounds.Height / 4;
                if (locationCursor.Y - bounds.Top < partForPosition)
                    this.cursorPosition = CursorPosition.Top;
                else if (locationCursor.Y - (bounds.Top + partHeight) > partForPosition)
                    this.cursorPosition = CursorPosition.Bottom;
                else
                    this.cursorPosition = CursorPosition.Middle;
            }
            else
                this.cursorPosition = (locationCursor.Y - bounds.Top <= partHeight) ? CursorPosition.Top : CursorPosition.Bottom;
        }

        private void CanMove()
        {
            if (object.ReferenceEquals(this.dragNode.Parent, this.dropNode.Parent))
            {
                int indexDragNode = this.dragNode.Parent.Nodes.IndexOf(dragNode);
                int indexDropNode = this.dragNode.Parent.Nodes.IndexOf(dropNode);

                // Among adjacent siblings, dropping above the next node or below the previous one
                // would leave the order unchanged, so it is refused. Example: node 2 dropped on
                // the Top of node 3 is rejected.
                if (Math.Abs(indexDragNode - indexDropNode) < 2)
                    if ((this.cursorPosition == CursorPosition.Top && indexDragNode < indexDropNode) ||
                    (this.cursorPosition == CursorPosition.Bottom && indexDragNode > indexDropNode))
                    {
                        this.CanDrop = false;
                        return;
                    }
            }

            ReportControl dragControl = this.DraggedControl;
            ReportControl targetControl = this.TargetControl;
            ReportComponent targetContainer = this.GetTargetContainer();

            // Pages can only be reordered: the target must be a Page whose computed container is
            // the Document, and both container flags follow that result.
            if (this.IsDragNodePage)
            {
                this.CanDrop = targetContainer is Document && targetControl is Page;
                this.IsDropNodeContainer = true;
                this.IsDropNodeValidContainer = this.CanDrop;
                return;
            }

            IContainerControl containerControl = (targetContainer != null) ? (targetContainer as IContainerControl) : null;

            // Both sides must agree: the container accepts the child, and the child accepts the
            // container as its parent.
            if(containerControl != null)
                this.IsDropNodeValidContainer = containerControl.IsValidChild(dragControl) && dragControl.IsValidParent(containerControl as ReportControl);
            else
                this.IsDropNodeValidContainer = false;

            this.CanDrop = this.IsDropNodeValidContainer;
        }

        private ReportControl GetReportControlFromTag(TreeNode node)
        {
            return (node == null || node.Tag == null || !(node.Tag is ReportControl)) ? null : (ReportControl)node.Tag;
        }

        /// <summary>
        /// Sets or clears one bit. A change happens only when the bit differs, so the XOR branch
        /// always clears it.
        /// </summary>
        private void SetDragDropFlags(bool newValue, DragDropProperties flag)
        {
            bool currentValue = (this.ddProps & flag) == flag;
            if (newValue != currentValue)
                this.ddProps = (newValue && !currentValue) ? (this.ddProps | flag) : (this.ddProps ^ flag);
        }

        /// <summary>
        /// Each flag is a separate bit, so the flags combine freely in ddProps.
        /// </summary>
        [Flags]
        private enum DragDropProperties
        {
            IsDragDrop = 1,

            IsDragNodePage = 16,

            CanDrop = 256,

            IsDropNodeContainer = 4096,

            IsDropNodeValidContainer = 65536
        }

        private enum CursorPosition : int
        {
            Top,

            Middle,

            Bottom
        }

        private TreeNode dragNode;

        private TreeNode dropNode;

        /// <summary>
        /// Node currently highlighted; compared with the new drop node on each move so its colors
        /// can be restored.
        /// </summary>
        private TreeNode selectedNode;

        private DragDropProperties ddProps;

        /// <summary>
        /// Reset to Middle between drags.
        /// </summary>
        private CursorPosition cursorPosition;
        #endregion
    }
}
