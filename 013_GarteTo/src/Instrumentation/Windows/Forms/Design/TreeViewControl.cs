/*
 * Shows an Instrument's element hierarchy as a tree, keeps node colours in step with the
 * ISelection service, and lets the user reorder elements by dragging nodes or drop in a new
 * element from a NewElementTool. Each node's Tag holds its Element, and UpdateTreeView walks down
 * from the single root, adding, removing and reordering child nodes to match each Composite's
 * Elements list. The mouse handlers share the gesture fields: MouseDown or MouseEnter starts a
 * gesture, MouseMove decides whether and where a drop is allowed, and MouseUp moves or inserts the
 * element, records it on the IUndoStack and resets the flags. Services come from ServiceProvider
 * first, then from the control's own site.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using Rectangle = System.Drawing.Rectangle;
using System.Windows.Forms;

using GarteTo.Instrumentation.Model;
using GarteTo.Instrumentation.Model.Design;
using GarteTo.Instrumentation.Model.Drawing;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Model.Design;
using SelectionMode = GarteTo.Framework.Model.Design.SelectionMode;
using GarteTo.Framework.Model.Viewing;
using GarteTo.Framework.Model.CommandsModel;
using System.Runtime.InteropServices;

namespace GarteTo.Instrumentation.Windows.Forms.Design
{
	/// <summary>
	/// Tree view control.
	/// </summary>
	[ComVisible(true)]
	[ToolboxItem(false)]
	[GarteTo.Framework.ExcludeDocumentation]
	public class TreeViewControl : UserControl
	{
		public TreeViewControl()
		{
			InitializeComponent();
		}

		#region Dispose


		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion
		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.treeView1	= new System.Windows.Forms.TreeView();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.SuspendLayout();
			// 
			// treeView1
			// 
			this.treeView1.Dock		  = System.Windows.Forms.DockStyle.Fill;
			this.treeView1.ImageIndex = 0;
			this.treeView1.ImageList  = this.imageList1;
			this.treeView1.Location   = new System.Drawing.Point(0, 0);
			this.treeView1.Name		  = "treeView1";
			this.treeView1.SelectedImageIndex = 0;
			this.treeView1.Size       = new System.Drawing.Size(200, 488);
			this.treeView1.TabIndex   = 0;
			this.treeView1.MouseUp   += new System.Windows.Forms.MouseEventHandler(this.treeView1_MouseUp);
			this.treeView1.MouseEnter+= new EventHandler(this.treeView1_MouseEnter);
			this.treeView1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.treeView1_MouseMove);
			this.treeView1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.treeView1_MouseDown);
			this.treeView1.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler(this.treeView1_BeforeSelect);
			this.treeView1.KeyDown   += new System.Windows.Forms.KeyEventHandler(this.treeView1_KeyDown);
			this.treeView1.MouseLeave+= new EventHandler(this.treeView1_MouseLeave);


			// 
			// imageList1
			// 
			this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
			this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;

			// 
			// TreeViewControl
			// 
			this.AutoSize   = true;
			this.Controls.Add(this.treeView1);
			this.Name		= "TreeViewControl";
			this.Size		= new System.Drawing.Size(200, 488);
			this.VisibleChanged += new EventHandler(this.TreeViewControl_VisibleChanged);
			this.ResumeLayout(false);

		}
		#endregion

		#region Properties

		public TreeView TreeView
		{
			get { return treeView1; }
		}

		/// <summary>
		/// An <see cref="Instrument"/> instance, displayed by the tree.
		/// </summary>
		public Instrument Instrument
		{
			get{ return instrument; }
			// A different instrument rebuilds the root node and then fills in its children.
			// Assigning the same instance does nothing.
			set
			{
				if (instrument != value)
				{
					instrument = value;
					InitTreeView();
					UpdateTreeView();
				}
			}
		}
		
		/// <summary>
		/// Source of ISelection, IUndoStack and ISelectionDesignerService. While it is null,
		/// selection colouring and the Delete key's deletion are skipped.
		/// </summary>
		public IServiceProvider ServiceProvider
		{
			get { return serviceProvider; }
			set { serviceProvider = value; }
		}

		public Color SelectNodeColor
		{
			get { return selectNodeColor; }
			set { selectNodeColor = value; }
		}

		public Color SelectActiveNodeColor
		{
			get { return selectActiveNodeColor; }
			set { selectActiveNodeColor = value; }
		}

		public Color DropNodeColor
		{
			get { return dropNodeColor; }
			set { dropNodeColor = value; }
		}

		public Color DragNodeFontColor
		{
			get { return dragNodeFontColor; }
			set { dragNodeFontColor = value; }
		}

		/// <summary>
		/// Its Tool is read on MouseEnter to detect a pending NewElementTool. After a new element
		/// is dropped it is replaced by an InstrumentationSelectTool.
		/// </summary>
		public ViewManager Manager
		{
			get { return manager; }
			set { manager = value; }
		}
		#endregion

		#region Methods

		/// <summary>
		/// Searches only the direct children of parentNode, comparing Tag by reference, and returns
		/// null when no child holds the element.
		/// </summary>
		private TreeNode GetNode(TreeNode parentNode, Element control)
		{
			foreach (TreeNode node in parentNode.Nodes) 
			{
				if (node.Tag == control)
				{
					return node;
				}
			}
			return null;
		}
		
		/// <summary>
		/// Depth-first search through all nodes for the one whose Tag is control, by reference. The
		/// match becomes SelectedNode.
		/// </summary>
		public void SelectElement(Element control)
		{
			foreach (TreeNode node in treeView1.Nodes) 
			{
				if (node.Tag == control)
				{
					treeView1.SelectedNode = node;
					return;
				}
				this.SelectElement(node, control);
			}
		}

		private void SelectElement(TreeNode parent, Element control)
		{
			foreach (TreeNode node in parent.Nodes) 
			{
				if (node.Tag == control)
				{
					treeView1.SelectedNode = node;
					return;
				}
				this.SelectElement(node, control);
			}
		}

		/// <summary>
		/// Caches one image-list index per element type. The first request for a type loads its
		/// small toolbox image and adds it with magenta as the transparent colour.
		/// </summary>
		private int GetImageIndex(Type type)
		{
			int index = -1;
			if (! elementImageIndexes.ContainsKey(type))
			{
				Image image = ToolboxImageAttribute.GetImage(type, ToolButtonsDisplayMode.Small);
				index = imageList1.Images.Add(image, Color.Magenta);
				elementImageIndexes.Add(type, index);
			}
			else
			{
				index = elementImageIndexes[type];	
			}
			return index;
		}
		/// <summary>
		/// Refreshes a node and its subtree recursively. The node's text and colour are updated
		/// first. For a Composite, child nodes whose element has left Elements are then removed,
		/// missing ones are created, and misplaced ones are moved so node order matches list order.
		/// </summary>
		private void UpdateNode(TreeNode node)
		{	
			node.Text = (node.Tag as Element).Name;
			SelectNode(node);
			IList elements = null;
			if(node.Tag is Composite)
			{
				elements = ((Composite)node.Tag).Elements;
			}			
			if (elements != null)
			{
				// Nodes to remove are collected first, because the Nodes collection cannot change
				// while it is being enumerated.
				ArrayList nodesToBeDeleted = new ArrayList();
				foreach (TreeNode child in node.Nodes) 
				{
					if (!elements.Contains(child.Tag))
					{
						nodesToBeDeleted.Add(child);
					}
				}
				foreach (TreeNode child in nodesToBeDeleted) 
				{
					node.Nodes.Remove(child);
				}
				foreach (Element control in elements)
				{
					TreeNode childNode = this.GetNode(node, control);
					if (childNode == null) 
					{
						childNode = new TreeNode(control.Name);
						childNode.Tag = control;
						childNode.ImageIndex = this.GetImageIndex(control.GetType());
						// Inserts at the element's list index. Earlier elements were placed in
						// order on previous passes, so an element at index 2 lands after nodes 0
						// and 1.
						node.Nodes.Insert(elements.IndexOf(control), childNode);
					}
					else if (node.Nodes.IndexOf(childNode) != elements.IndexOf(control))
					{
						node.Nodes.Remove(childNode);
						node.Nodes.Insert(elements.IndexOf(control), childNode);
						
					}
					this.UpdateNode(childNode);
				}
			}
		}

		/// <summary>
		/// Does nothing while hidden or without an Instrument; VisibleChanged calls it again once
		/// the control is shown. The root is recreated if the nodes were cleared, and
		/// BeginUpdate/EndUpdate hold off repainting during the sync.
		/// </summary>
		public void UpdateTreeView()
		{
			if (Visible && Instrument != null) 
			{				
				treeView1.BeginUpdate();							
                if (treeView1.Nodes.Count == 0)
                {
                    InitTreeView();
                }
				if (Instrument != null)
				{
					UpdateNode(treeView1.Nodes[0]);
				}

				treeView1.EndUpdate();
			}
		}
		private void InitTreeView()
		{
			treeView1.Nodes.Clear();			
			if (Instrument != null)
			{
				System.Windows.Forms.TreeNode node = new System.Windows.Forms.TreeNode(Instrument.Name, -1, -1);
				node.Tag = Instrument;
				node.ImageIndex = this.GetImageIndex(Instrument.GetType());
				treeView1.Nodes.Add(node);			
			}
		}

		/// <summary>
		/// The primary selected object gets SelectActiveNodeColor and its ancestors are expanded so
		/// it is visible. Other selected objects get SelectNodeColor and unselected ones get white.
		/// Without a provider or an ISelection service the colour is left as it is.
		/// </summary>
		public void SelectNode(TreeNode node)
		{
			// Choose the right color for the node when selecting it.
			if(ServiceProvider != null)
			{
				ISelection selection = (ISelection)ServiceProvider.GetService(typeof(ISelection));
				if(selection != null)
				{
					if(selection.SelectedObjects.Contains(node.Tag))
					{
						if(selection.Primary == node.Tag)
						{
							TreeNode parent = node;
							while(parent.Parent != null)
							{
								parent = parent.Parent;
								parent.Expand();
							}
							node.BackColor = SelectActiveNodeColor;
						}
						else
						{
							node.BackColor = SelectNodeColor;							
						}
					}
					else
					{
						node.BackColor = Color.White;
					}
				}
			}
		}

		/// <summary>
		/// A non-null result from ServiceProvider wins. base.GetService is asked only when the
		/// provider is absent or returns null.
		/// </summary>
		protected override object GetService(Type service)
		{
			object requested = null;
			
			if (ServiceProvider != null)
			{
				requested = ServiceProvider.GetService(service);
			}
			
			if (requested == null)
			{
				requested = base.GetService(service);
			}
			
			return requested;
		}

		private void DeleteElemetWithChilds(Element e)
		{
			if(e is Composite && (e as Composite).Elements.Count != 0)
			{
				foreach(Element element in (e as Composite).Elements)
				{
					DeleteElemetWithChilds(element);
				}
			}
			e.Parent.Elements.Remove(e);
		}

		#endregion

		#region Event handlers

		private void TreeViewControl_VisibleChanged(object sender, EventArgs e)
		{
			if (Visible && Instrument != null) 
			{
				UpdateTreeView();
			}
		}

		private void treeView1_KeyDown(object sender, KeyEventArgs e)
		{
			if(e.KeyCode == Keys.Delete)
			{
				if(ServiceProvider != null)
				{
					// The designer is fetched before the selection is cleared, and afterwards it
					// is asked to delete.
					SelectionDesigner treeNode = this.GetSelectionDesigner();					
					if(treeNode != null && treeNode.CanDelete) 
					{
						ISelection selection = (ISelection)ServiceProvider.GetService(typeof(ISelection));
						if(selection != null && selection.SelectedObjects != null && selection.SelectedObjects.Count != 0)
						{
							selection.Clear();
						}
						
						// delete
						treeNode.Delete();
					}
				}
				// The tree is resynced after every Delete key press, even when nothing was
				// deleted.
				UpdateTreeView();
			}
		}

		/// Returns the SelectionDesigner for the currently selected drawing element.
		private SelectionDesigner GetSelectionDesigner() 
		{			
			ISelectionDesignerService selectionDesignerService = (ISelectionDesignerService)this.GetService(typeof(ISelectionDesignerService));
			if (selectionDesignerService != null)
			{
				return selectionDesignerService.GetSelectionDesigner();
			}
			return null;
		}

		private void treeView1_BeforeSelect(object sender, TreeViewCancelEventArgs e)
		{
			// Every built-in selection is cancelled, so highlighting comes only from the back
			// colours set by SelectNode.
			e.Cancel = true;
		}

		private void treeView1_MouseDown(object sender, MouseEventArgs e)
		{
			// While a new element is pending, presses start no drag.
			if(! isInsertedElement)
			{
				Point p = new Point(e.X,e.Y);
        
				// Kept even when no drag starts below, so MouseUp can still select this node's
				// element.
				nodeToBeDeleted = this.TreeView.GetNodeAt(p);
            
				if(nodeToBeDeleted == null)
				{
					return;
				}

				// The root node cannot be dragged.
				if(nodeToBeDeleted.Parent == null)
				{   
					return;
				}

				Rectangle bound = nodeToBeDeleted.Bounds;
				Size	  imgSize = TreeView.ImageList.ImageSize;

				// Widens the text bounds to the left by one image width so the icon counts too.
				// Bounds X=40 and width 60 with 16-px images give 24..100.
				Rectangle rect	= new Rectangle(bound.X - imgSize.Width , bound.Y , imgSize.Width + bound.Width , bound.Height); 

				if(e.X > rect.Right || e.X < rect.Left || e.Y > rect.Bottom  || e.Y < rect.Top)
				{
					return;
				}
			// draggdrop mode
				isDragDrop = true;
				nodeToBeDeleted.ForeColor = DragNodeFontColor;
			}
		}

		/// <summary>
		/// Records a move as one undo transaction: a delete from the old position and an add at the
		/// new one. The caller has already made the move.
		/// </summary>
		private void ChangeParent(object target, IList oldCollection, int oldPosition, IList newCollection, int newPosition)
		{			
			IUndoStack stack = (IUndoStack)this.GetService(typeof(IUndoStack));
			if (stack != null)
			{
				stack.BeginTransaction();
				stack.AddCommand(new DeleteCommand(target, oldCollection, oldPosition));
				stack.AddCommand(new AddCommand(target, newCollection, newPosition));
				stack.Commit();
			}
		}
		
		private void treeView1_MouseUp(object sender, MouseEventArgs e)
		{
			if(nodeToBeDeleted != null)
			{
				Rectangle bound = nodeToBeDeleted.Bounds;
			
				ISelection selection = (ISelection)this.GetService(typeof(ISelection));
				
				if (selection != null)
				{
					// With Shift held, the clicked element is toggled by Xor and the rest of the
					// selection stays. Otherwise the clicked element becomes the only selection.
					if (Control.ModifierKeys != Keys.Shift) 
					{
						selection.Clear();
					}
					
					selection.Select(nodeToBeDeleted.Tag, SelectionMode.Xor);
				}
			}
			if(isDragDrop && canDrop) // drag and drop
			{
				ISelection s = (ISelection)this.GetService(typeof(ISelection));
				Rectangle bound = dropNode.Bounds;
				Element deleteElement = nodeToBeDeleted.Tag as Element;
				// The old index and collection are captured before removal so the undo command can
				// put the element back where it was.
				int oldPosition = deleteElement.Parent.Elements.IndexOf(deleteElement);
				IList oldCollection = deleteElement.Parent.Elements;
				
				deleteElement.Parent.Elements.Remove(deleteElement);
				IList newCollection = null;
				int newPosition = 0;
				// selectedNode equals dropNode only when the cursor was last in the middle band of
				// a Composite node. That means insert into it, appended at the end.
				if(selectedNode == dropNode)
				{
					(dropNode.Tag as Composite).Elements.Add(deleteElement);
					newCollection = (dropNode.Tag as Composite).Elements;
					newPosition = newCollection.IndexOf(deleteElement);
					SelectNode(dropNode);				
				}
				else
				{
					Element baseElement = dropNode.Tag as Element;
					newCollection = baseElement.Parent.Elements;
					int index = baseElement.Parent.Elements.IndexOf(baseElement);
					// Below the node's vertical midpoint the element goes after the node,
					// otherwise before. With Top 100 and Height 16, Y=109 goes after and Y=108
					// goes before.
					if(bound.Top + bound.Height/2 < e.Y) // insert behind
					{
						baseElement.Parent.Elements.Insert(index+1, deleteElement);
					}
					else  // insert forward
					{
						baseElement.Parent.Elements.Insert(index, deleteElement);
					}

					// The index is read again because removing the dragged element from the same
					// collection may have shifted positions.
					newPosition = baseElement.Parent.Elements.IndexOf(deleteElement);
				}
				ChangeParent(deleteElement, oldCollection, oldPosition, newCollection, newPosition);
			}
			// Places the pending new element by the same into/after/before rules. It is then given
			// a new name through the tool's designer, the select tool is restored, and a single
			// add command is recorded.
			if(isInsertedElement && canDrop)
			{
				ISelection s = (ISelection)this.GetService(typeof(ISelection));
				TreeNode currentNode = treeView1.GetNodeAt(new Point(e.X,e.Y));
				Rectangle bound = currentNode.Bounds;
				IList newCollection = null;
				Element baseElement = currentNode.Tag as Element;
				newCollection = baseElement.Parent.Elements;
				int index = newCollection.IndexOf(baseElement);
				if(selectedNode == currentNode) // insert into
				{
					newCollection = (currentNode.Tag as Composite).Elements;
					newCollection.Add(insertedElement);
				}
				else if(bound.Top + bound.Height/2 < e.Y) // insert behind
				{
					newCollection.Insert(index+1, insertedElement);				
				}
				else  // insert forward
				{
					newCollection.Insert(index, insertedElement);
				}
				int newPosition = newCollection.IndexOf(insertedElement);
				InstrumentationElementDesigner designer = (InstrumentationElementDesigner)((NewElementTool)Manager.Tool).Designer;
				designer.SetNewName();
				UpdateTreeView();
				Manager.Tool = new InstrumentationSelectTool(Manager);
				
				IUndoStack stack = (IUndoStack)this.GetService(typeof(IUndoStack));
				if (stack != null)
				{
					stack.BeginTransaction();
					stack.AddCommand(new AddCommand(insertedElement, newCollection, newPosition));
					stack.Commit();
				}
			}

			// The gesture flags reset on every mouse up, whether or not a drop happened.
			isDragDrop = false;
			canDrop = false;
			isInsertedElement = false;
			Cursor = Cursors.Default;
		}
		
		/// <summary>
		/// Runs on each move during a drag and decides whether the node under the cursor can accept
		/// the dragged node. A drop is refused over empty space, over the dragged node or any of
		/// its descendants (found by walking up the parents), and over the root.
		/// </summary>
		private void OwnDragDrop(Point position)
		{
			TreeNode dragNode = nodeToBeDeleted;
			dropNode = this.TreeView.GetNodeAt(position);
			TreeNode tmpNode = dropNode;

			if(dropNode == null)
			{
				canDrop = false;
				Cursor = Cursors.No;
				return;
			}

			while(tmpNode != null)
			{
				if(tmpNode == dragNode)
				{
					canDrop = false;
					Cursor = Cursors.No;
					return;
				}
				tmpNode = tmpNode.Parent;
			}

			if(dropNode.Parent == null)
			{			
				canDrop = false;
				Cursor = Cursors.No;
				return;
			}
			canDrop = true;
			Rectangle bound = dropNode.Bounds;
			// The middle band, within a quarter of the height from the centre, means insert into.
			// With Height 16 and Top 100 that band is rows 105..111.
			if(Math.Abs(bound.Top + bound.Height/2 - position.Y) < bound.Height/4)
			{
				if (! (dropNode.Tag is Composite)) 
				{
					canDrop = false;	// inserting into node without children drop protection

					Cursor = Cursors.No;
					return;
				}
				Cursor = InstrumentationCursors.InsertInto;
				// Marks the insert-into target with DropNodeColor, but only when the target
				// changes.
				if(selectedNode != dropNode)
				{
					selectedNode = dropNode;
					dropNode.BackColor = DropNodeColor;
				}
			}
			else
			{
				Cursor = InstrumentationCursors.InsertBehind;
				// Leaving the middle band clears selectedNode and recolours the current node by
				// its selection state.
				if(selectedNode != null)
				{
					selectedNode = null;
					SelectNode(dropNode);						
				}
			}
		}
		/// <summary>
		/// Same rules as OwnDragDrop, applied to a new element. There is no descendant check,
		/// because that element has no node in the tree.
		/// </summary>
		private void OwnDragDropInsertedElement(Point position)
		{
			dropNode = this.TreeView.GetNodeAt(position);

			if(dropNode == null)
			{
				canDrop = false;
				Cursor = Cursors.No;
				return;
			}

			if(dropNode.Parent == null)
			{			
				canDrop = false;
				Cursor = Cursors.No;
				return;
			}
			canDrop = true;
			Rectangle bound = dropNode.Bounds;
			if(Math.Abs(bound.Top + bound.Height/2 - position.Y) < bound.Height/4)
			{
				if (! (dropNode.Tag is Composite)) 
				{
					canDrop = false;	// insert into not composite node protection

					Cursor = Cursors.No;
					return;
				}
				Cursor = InstrumentationCursors.InsertInto;				
				if(selectedNode != dropNode)
				{
					selectedNode = dropNode;
					dropNode.BackColor = DropNodeColor;
				}
			}
			else
			{
				Cursor = InstrumentationCursors.InsertBehind;
				if(selectedNode != null)
				{
					selectedNode = null;
					SelectNode(dropNode);						
				}
			}
		}

		private void treeView1_MouseMove(object sender, MouseEventArgs e)
		{
			// A drag continues only while the left button is held. Moving without it ends the drag
			// and resyncs the tree, which restores the colours.
			if(isDragDrop && e.Button ==MouseButtons.Left)
				OwnDragDrop(new Point(e.X, e.Y));
			else if(isInsertedElement)
				OwnDragDropInsertedElement(new Point(e.X, e.Y));
			else
			{
				if(isDragDrop)
				{
					UpdateTreeView();
					Cursor = Cursors.Default;
				}
				isDragDrop = false;
				canDrop = false;
			}
		}

		private void treeView1_MouseLeave(object sender, EventArgs e)
		{
			// Leaving during a gesture recomputes the colours of the node marked for insert-into
			// and clears the mark.
			if(isDragDrop || isInsertedElement)
			{
				if(selectedNode != null)
				{
					UpdateNode(selectedNode);
					selectedNode = null;
				}
			}
		}

		private void treeView1_MouseEnter(object sender, EventArgs e)
		{
			// A NewElementTool whose designer holds an Element turns on insert mode, and any other
			// tool turns it off. The drop target is then checked again at the current mouse
			// position.
			NewElementTool tool = Manager.Tool as NewElementTool;
			if(tool != null)
			{
				Element element = tool.Designer.Element as Element;
				if(element != null)
				{
					isInsertedElement = true;
					insertedElement = element;
				}
			}
			else
			{
				isInsertedElement = false;
				Cursor = ViewCursors.Default;
			}
			if(isDragDrop && selectedNode == dropNode)
				OwnDragDrop(new Point(Control.MousePosition.X, Control.MousePosition.Y));
			if(isInsertedElement)
				OwnDragDropInsertedElement(new Point(Control.MousePosition.X, Control.MousePosition.Y));
		}
		#endregion

		#region Variables

		private System.ComponentModel.IContainer components;
		private TreeView treeView1;
		private ImageList	 imageList1;
		private Instrument instrument;
		private IServiceProvider serviceProvider;
		private ViewManager manager;
		private bool isDragDrop;
		/// <summary>
		/// Node under the last MouseDown. A completed drag moves its element.
		/// </summary>
		private TreeNode nodeToBeDeleted;
		
		private Color selectNodeColor			= Color.LightBlue;
		private Color selectActiveNodeColor		= Color.SkyBlue;

		/// <summary>
		/// Node currently marked as an insert-into target; null while the cursor is in a
		/// before/after band.
		/// </summary>
		private TreeNode selectedNode;
		/// <summary>
		/// Node under the cursor at the last drag check.
		/// </summary>
		private TreeNode dropNode;
		private Color dropNodeColor				= Color.Yellow;
		private Color dragNodeFontColor			= Color.Black;
		/// <summary>
		/// Set by the drag checks; MouseUp moves or inserts only when it is true.
		/// </summary>
		private bool canDrop;
		private bool isInsertedElement;
		private Element insertedElement;
		/// <summary>
		/// Type-to-index cache filled by GetImageIndex.
		/// </summary>
		private Dictionary<Type, int> elementImageIndexes = new System.Collections.Generic.Dictionary<Type, int>();

		#endregion
	}

}
