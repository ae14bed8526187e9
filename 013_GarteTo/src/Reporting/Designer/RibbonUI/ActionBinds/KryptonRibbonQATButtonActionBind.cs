/*
 * Connects a quick-access-toolbar ribbon button to an action. Bind and Unbind attach and detach
 * the click handler that runs the action, and Update copies the action's text, enabled state,
 * shortcut, tooltip and tag onto the button.
 */
namespace GarteTo.Reporting.Designer.RibbonUI.ActionBinds
{
    using ComponentFactory.Krypton.Ribbon;
    using GarteTo.Reporting.Windows.Forms;
    using System;
    
    internal class KryptonRibbonQATButtonActionBind : ActionBind
    {
        public KryptonRibbonQATButtonActionBind(KryptonRibbonQATButton item)
        {
            SetComponent(item);
        }

        private KryptonRibbonQATButton Item
        {
            get { return Component as KryptonRibbonQATButton; }
        }

        protected override void Bind()
        {
            Item.Click += new EventHandler(Command_Execute);
        }

        protected override void Unbind()
        {
            Item.Click -= new EventHandler(Command_Execute);
        }

        void Command_Execute(object sender, EventArgs e)
        {
            // Clicks do nothing while no action is set.
            if (Action != null)
                Action.ExecuteAction();
        }

        public override void Update()
        {
            if (Action != null)
            {
                var button = Item;
                // Ampersands are stripped from the text, so a mnemonic marker such as in "&Save"
                // shows as "Save".
                button.Text = Action.Text.Replace("&", "");
                button.Enabled = Action.Enabled;
                button.ShortcutKeys = new ShortcutKeys()[Action.Shortcut];
                button.ToolTipBody = Action.ToolTip;
                button.Tag = Action.Tag;
                button.ToolTipBody = Action.ToolTip;
            }
        }
    }
}
