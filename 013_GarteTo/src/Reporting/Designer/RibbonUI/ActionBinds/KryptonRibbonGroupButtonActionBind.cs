/*
 * Connects a Krypton ribbon group button to an action. Bind and Unbind attach and detach the click
 * handler, and a click runs the action's ExecuteAction. Update copies the action's text, state,
 * shortcut, tooltip and tag onto the button.
 */
using System;
using GarteTo.Reporting.Windows.Forms;
using ComponentFactory.Krypton.Ribbon;
using System.Windows.Forms;

namespace GarteTo.Reporting.Designer.RibbonUI.ActionBinds
{
    class KryptonRibbonGroupButtonActionBind : ActionBind
    {
        public KryptonRibbonGroupButtonActionBind(KryptonRibbonGroupButton item)
        {
            SetComponent(item);
        }

        KryptonRibbonGroupButton Item { get { return Component as KryptonRibbonGroupButton; } }

        protected override void Bind()
        {
            Item.Click += new EventHandler(Command_Execute);
        }

        protected override void Unbind()
        {
            // A new delegate for the same method on the same instance compares equal, so this
            // removes the handler Bind added.
            Item.Click -= new EventHandler(Command_Execute);
        }

        void Command_Execute(object sender, EventArgs e)
        {
            if (Action != null)
            {
                Action.ExecuteAction();
            }
        }

        public override void Update()
        {
            if (Action != null)
            {
                var imE = Item;
                // Every '&' is dropped, so "&Save" shows as "Save".
                imE.TextLine1 = Action.Text.Replace("&", "");
                imE.Enabled = Action.Enabled;
                imE.Checked = Action.Checked;
                imE.ShortcutKeys = new Windows.Forms.ShortcutKeys()[Action.Shortcut];
                imE.ToolTipBody = Action.ToolTip;
                imE.Visible = Action.Visible;
                imE.Tag = Action.Tag;
            }
        }
    }
}
