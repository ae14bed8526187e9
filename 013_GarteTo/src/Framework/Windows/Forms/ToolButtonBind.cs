/*
 * Ties a ToolBarButton to an action: Update copies the tooltip, checked state, enabled state and
 * image index onto the button, and a click on the button runs the action.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace GarteTo.Framework.Windows.Forms
{
	[ExcludeDocumentation]
	[ComVisible(true)]
	public class ToolButtonBind : ActionBind
	{
		public ToolBarButton Button
		{
			get
			{
				return Component as ToolBarButton;
			}
		}

		#region Bind\Unbind
		protected override void Bind()
		{
			// The parent ToolBar raises ButtonClick for all its buttons, so the handler filters by
			// e.Button. A button with no parent at bind time gets no handler.
			if (Button.Parent != null)
				Button.Parent.ButtonClick += new ToolBarButtonClickEventHandler(Parent_ButtonClick);
		}

		protected override void Unbind()
		{
			// A new delegate for the same method and instance compares equal, so this removes the
			// handler added in Bind.
			if (Button.Parent != null)
				Button.Parent.ButtonClick -= new ToolBarButtonClickEventHandler(Parent_ButtonClick);
		}

		#endregion

		#region Update
		public override void Update()
		{
			Button.ToolTipText =  Action.Tooltip;
			Button.Pushed = Action.Checked;
			Button.Enabled = Action.Enabled;
			Button.ImageIndex = Action.ImageIndex;
		}
		#endregion

		#region Events handlers

		private void Parent_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
		{
			if (e.Button == Button)
				Action.ExecuteAction(sender);
		}
		#endregion
	}
}
