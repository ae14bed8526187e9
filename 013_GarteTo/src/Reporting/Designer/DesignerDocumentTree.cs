using System.Windows.Forms;
using GarteTo.Reporting.DOM;
using IContainerControl = GarteTo.Reporting.DOM.IContainerControl;

namespace GarteTo.Reporting.Designer
{
	/// <summary>
	/// The designer's document tree: the pages of the document with their bands and controls.
	/// Choosing a node selects the control in the designer; the tree follows the selection.
	/// </summary>
	public class DesignerDocumentTree : DesignerToolControl
	{
		private TreeView tree = new TreeView();
		private string caption = string.Empty;
		private bool updating;

		public DesignerDocumentTree()
		{
			tree.Dock = DockStyle.Fill;
			tree.HideSelection = false;
			tree.AfterSelect += tree_AfterSelect;
			Controls.Add(tree);
		}

		public string Caption
		{
			get { return caption; }
			set { caption = value; }
		}

		public override void UpdateTool(DesignerToolArgs args)
		{
			if (Designer == null)
				return;
			updating = true;
			try
			{
				if (args.Init || args.DocumentChanged)
				{
					tree.BeginUpdate();
					tree.Nodes.Clear();
					if (Designer.Document != null)
						foreach (Page page in Designer.Document.Pages)
							tree.Nodes.Add(CreateNode(page));
					tree.ExpandAll();
					tree.EndUpdate();
				}
				if (args.Init || args.DocumentChanged || args.SelectionChange)
					tree.SelectedNode = FindNode(tree.Nodes, Designer.Selection.Main);
			}
			finally
			{
				updating = false;
			}
		}

		private static TreeNode CreateNode(ReportControl control)
		{
			TreeNode node = new TreeNode(control.Name + " (" + control.GetType().Name + ")");
			node.Tag = control;
			if (control is IContainerControl)
				foreach (ReportControl child in ((IContainerControl)control).Controls)
					node.Nodes.Add(CreateNode(child));
			return node;
		}

		private static TreeNode FindNode(TreeNodeCollection nodes, ReportControl control)
		{
			foreach (TreeNode node in nodes)
			{
				if (node.Tag == control)
					return node;
				TreeNode found = FindNode(node.Nodes, control);
				if (found != null)
					return found;
			}
			return null;
		}

		private void tree_AfterSelect(object sender, TreeViewEventArgs e)
		{
			if (!updating && Designer != null && e.Node != null)
				Designer.Selection.Select((ReportControl)e.Node.Tag);
		}
	}
}
