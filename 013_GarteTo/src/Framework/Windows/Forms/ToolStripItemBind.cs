/*
 * Connects an Action to a ToolStripItem. Bind and Unbind attach and detach a Click handler that
 * executes the action, and Update copies the action's tooltip, enabled state and text onto the
 * item.
 */
using System;

using System.Windows.Forms;



namespace GarteTo.Framework.Windows.Forms

{

	[ExcludeDocumentation]

	internal class ToolStripItemBind: ActionBind

	{

		public ToolStripItem ToolStripItem

		{ 

			get { return Component as ToolStripItem; }

		}



		protected override void Bind()

		{

			ToolStripItem.Click += new EventHandler(ToolStripItem_Click);

		}



		private void ToolStripItem_Click(object sender, EventArgs e)

		{

			Action.ExecuteAction(sender);

		}



		protected override void Unbind()

		{

			// A fresh delegate still removes the one added in Bind, because delegates compare
			// equal by target and method.
			ToolStripItem.Click -= new EventHandler(ToolStripItem_Click);

		}



		public override void Update()

		{

			ToolStripItem.ToolTipText = Action.Tooltip;

			ToolStripItem.Enabled = Action.Enabled;

			ToolStripItem.Text = Action.Text;

		}

	}

}
