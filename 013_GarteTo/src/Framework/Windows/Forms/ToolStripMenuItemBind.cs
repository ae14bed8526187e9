/*
 * Menu item variant of ToolStripItemBind whose Update also mirrors the action's Checked state onto
 * the item.
 */
using System;

using System.Windows.Forms;



namespace GarteTo.Framework.Windows.Forms

{

	[ExcludeDocumentation]

	internal class ToolStripMenuItemBind: ToolStripItemBind

	{

		public ToolStripMenuItem ToolStripMenuItem

		{ 

			get { return Component as ToolStripMenuItem; }

		}



		public override void Update()

		{

			base.Update();

			ToolStripMenuItem.Checked = Action.Checked;

		}

	}

}
