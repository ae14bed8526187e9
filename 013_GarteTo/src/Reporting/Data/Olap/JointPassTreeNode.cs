namespace GarteTo.Reporting.Data.Olap
{
	/// <summary>
	/// A navigator in the data site's tree of the data source and its nested fields; Neighbor is
	/// the next navigator to advance when this one runs out.
	/// </summary>
	public class JointPassTreeNode
	{
		private DataNavigator navigator;
		private JointPassTreeNode parent;
		private JointPassTreeNode neighbor;
		private JointPassTreeNodeCollection childNodes = new JointPassTreeNodeCollection();

		public JointPassTreeNode(DataNavigator navigator) : this(navigator, null)
		{
		}

		public JointPassTreeNode(DataNavigator navigator, JointPassTreeNode parent)
		{
			this.navigator = navigator;
			this.parent = parent;
		}

		public DataNavigator Navigator
		{
			get { return navigator; }
		}

		public JointPassTreeNode Parent
		{
			get { return parent; }
		}

		public JointPassTreeNode Neighbor
		{
			get { return neighbor; }
			set { neighbor = value; }
		}

		public JointPassTreeNodeCollection ChildNodes
		{
			get { return childNodes; }
		}
	}
}
