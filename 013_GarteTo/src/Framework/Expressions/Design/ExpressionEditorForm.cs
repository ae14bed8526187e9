using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using GarteTo.Framework.Localization;

namespace GarteTo.Framework.Expressions.Design
{
	/// <summary>
	/// Edits an expression: the text, and a tree of what the data service offers (fields, functions,
	/// variables) that a double click inserts at the caret. OK is refused while the text does not parse.
	/// </summary>
	[ExcludeDocumentation]
	[ToolboxItem(false)]
	[ComVisible(true)]
	public class ExpressionEditorForm : Form
	{
		private IExpressionDataService dataService;
		private TextBox expressionTextBox;
		private TreeView dataTreeView;
		private Label descriptionLabel;
		private Button okButton;
		private Button cancelButton;

		public ExpressionEditorForm(IExpressionDataService dataService)
		{
			this.dataService = dataService;
			this.expressionTextBox = new TextBox();
			this.dataTreeView = new TreeView();
			this.descriptionLabel = new Label();
			this.okButton = new Button();
			this.cancelButton = new Button();
			this.SuspendLayout();
			this.expressionTextBox.Multiline = true;
			this.expressionTextBox.ScrollBars = ScrollBars.Vertical;
			this.expressionTextBox.Location = new Point(8, 8);
			this.expressionTextBox.Size = new Size(424, 80);
			this.expressionTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.dataTreeView.Location = new Point(8, 96);
			this.dataTreeView.Size = new Size(424, 180);
			this.dataTreeView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.dataTreeView.NodeMouseDoubleClick += new TreeNodeMouseClickEventHandler(DataTreeViewNodeMouseDoubleClick);
			this.dataTreeView.AfterSelect += new TreeViewEventHandler(DataTreeViewAfterSelect);
			this.descriptionLabel.Location = new Point(8, 282);
			this.descriptionLabel.Size = new Size(424, 30);
			this.descriptionLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.okButton.Location = new Point(276, 318);
			this.okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.okButton.Text = Language.CurrentLanguage.GetString("Common.Dialogs", "OK", "OK");
			this.okButton.Click += new EventHandler(OkButtonClick);
			this.cancelButton.DialogResult = DialogResult.Cancel;
			this.cancelButton.Location = new Point(357, 318);
			this.cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.cancelButton.Text = Language.CurrentLanguage.GetString("Common.Dialogs", "Cancel", "Cancel");
			this.CancelButton = this.cancelButton;
			this.ClientSize = new Size(440, 350);
			this.Controls.AddRange(new Control[] { this.expressionTextBox, this.dataTreeView, this.descriptionLabel, this.okButton, this.cancelButton });
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = Language.CurrentLanguage.GetString("Framework.Expressions", "ExpressionEditor", "Expression editor");
			this.ResumeLayout(false);
			FillTree();
		}

		public string Expression
		{
			get { return expressionTextBox.Text; }
			set { expressionTextBox.Text = value == null ? string.Empty : value; }
		}

		private void FillTree()
		{
			if (dataService == null)
				return;
			AddGroup(Language.CurrentLanguage.GetString("Framework.Expressions", "Fields", "Fields"), dataService.GetDataSourceFields());
			AddGroup(Language.CurrentLanguage.GetString("Framework.Expressions", "Functions", "Functions"), dataService.GetCustomFuntions());
			AddGroup(Language.CurrentLanguage.GetString("Framework.Expressions", "Variables", "Variables"), dataService.GetEnvironmentVariables());
			AddGroup(Language.CurrentLanguage.GetString("Framework.Expressions", "Context", "Context"), dataService.GetDetailContext());
		}

		private void AddGroup(string text, ExpressionDataTreeNodeCollection nodes)
		{
			if (nodes == null || nodes.Count == 0)
				return;
			TreeNode group = new TreeNode(text);
			AddNodes(group.Nodes, nodes);
			dataTreeView.Nodes.Add(group);
		}

		private static void AddNodes(TreeNodeCollection target, ExpressionDataTreeNodeCollection nodes)
		{
			foreach (ExpressionDataTreeNode node in nodes)
			{
				TreeNode treeNode = new TreeNode(node.Text);
				treeNode.Tag = node;
				AddNodes(treeNode.Nodes, node.Nodes);
				target.Add(treeNode);
			}
		}

		private void DataTreeViewAfterSelect(object sender, TreeViewEventArgs e)
		{
			ExpressionDataTreeNode node = e.Node.Tag as ExpressionDataTreeNode;
			descriptionLabel.Text = node != null ? node.Description : string.Empty;
		}

		private void DataTreeViewNodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
		{
			ExpressionDataTreeNode node = e.Node.Tag as ExpressionDataTreeNode;
			if (node == null || !node.Insertable)
				return;
			int start = expressionTextBox.SelectionStart;
			expressionTextBox.SelectedText = node.InsertText;
			expressionTextBox.SelectionStart = Math.Min(expressionTextBox.Text.Length, start + node.CaretPosition);
			expressionTextBox.SelectionLength = 0;
			expressionTextBox.Focus();
		}

		private void OkButtonClick(object sender, EventArgs e)
		{
			if (Expression.Trim().Length > 0)
			{
				Expression expression = new Expression(Expression);
				if (!expression.IsValid)
				{
					MessageBox.Show(this, expression.Error.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return;
				}
			}
			DialogResult = DialogResult.OK;
		}
	}
}
