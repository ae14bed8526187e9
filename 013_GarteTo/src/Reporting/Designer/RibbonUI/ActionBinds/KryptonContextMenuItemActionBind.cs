/*
 * Connects a Krypton context menu item to a designer action. Clicking the item runs the action,
 * and Update copies the action's text, enabled, checked, shortcut, visible and tag state onto the
 * item.
 */
using System;
using ComponentFactory.Krypton.Toolkit;
using GarteTo.Reporting.Windows.Forms;

namespace GarteTo.Reporting.Designer.RibbonUI.ActionBinds
{
    internal class KryptonContextMenuItemActionBind : ActionBind
    {
        public KryptonContextMenuItemActionBind(KryptonContextMenuItem item)
        {
            this.SetComponent(item);
        }

        private KryptonContextMenuItem Item
        {
            get
            {
                // Null when the bound component is not a KryptonContextMenuItem.
                return Component as KryptonContextMenuItem;
            }
        }

        protected override void Bind()
        {
            Item.Click += Command_Execute;
        }

        protected override void Unbind()
        {
            // Removes the handler Bind added, so clicks no longer run the action.
            Item.Click -= Command_Execute;
        }

        private void Command_Execute(object sender, EventArgs e)
        {
            // A click with no action attached does nothing.
            if (this.Action != null)
            {
                this.Action.ExecuteAction();
            }
        }

        public override void Update()
        {
            if (Action != null)
            {
                KryptonContextMenuItem mi = Item;
                // Ampersands are stripped, so "&Copy" shows as "Copy" with no mnemonic marker.
                mi.Text = Action.Text.Replace("&", "");
                mi.Enabled = Action.Enabled;
                mi.Checked = Action.Checked;
                mi.ShortcutKeys = (new ShortcutKeys())[Action.Shortcut];
                mi.Visible = Action.Visible;
                mi.Tag = Action.Tag;
            }
        }
    }

}
