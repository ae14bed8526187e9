/*
 * Connects a Krypton ribbon cluster button to an Action. Bind and Unbind attach and detach the
 * button's Click handler, and a click runs the action when one is set. Update copies the action's
 * enabled, checked, shortcut, tooltip, visible and tag state onto the button.
 */
using System;
using ComponentFactory.Krypton.Ribbon;
using GarteTo.Reporting.Windows.Forms;

namespace GarteTo.Reporting.Designer.RibbonUI.ActionBinds
{
    internal class KryptonRibbonGroupClusterButtonActionBind : ActionBind
    {
        public KryptonRibbonGroupClusterButtonActionBind(KryptonRibbonGroupClusterButton item)
        {
            SetComponent(item);
        }

        private KryptonRibbonGroupClusterButton Item
        {
            get { return Component as KryptonRibbonGroupClusterButton; }
        }
        
        protected override void Bind()
        {
            Item.Click += new EventHandler(Command_Execute);
        }

        protected override void Unbind()
        {
            // A new delegate for the same instance method compares equal to the one added in Bind,
            // so this removes that handler.
            Item.Click -= new EventHandler(Command_Execute);
        }

        private void Command_Execute(object sender, EventArgs e)
        {
            if (Action != null)
                Action.ExecuteAction();
        }

        public override void Update()
        {
            if (Action != null)
            {
                var m = Item;
                m.Enabled = Action.Enabled;
                m.Checked = Action.Checked;
                m.ShortcutKeys = new ShortcutKeys()[Action.Shortcut]; 
                m.ToolTipBody = Action.ToolTip;
                m.Visible = Action.Visible;
                m.Tag = Action.Tag;
            }
        }
    }
}
