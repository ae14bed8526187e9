using System;
using ComponentFactory.Krypton.Ribbon;
using GarteTo.Reporting.Windows.Forms;

namespace GarteTo.Reporting.Designer.RibbonUI.ActionBinds
{
    /// <summary>
    /// Links a ribbon check box to a designer action. A click runs the action, and Update copies
    /// the action's text and state (Checked included) onto the check box.
    /// </summary>
    class KryptonRibbonGroupCheckBoxActionBind : ActionBind
    {
        public KryptonRibbonGroupCheckBoxActionBind(KryptonRibbonGroupCheckBox item)
        {
            SetComponent(item);
        }

        KryptonRibbonGroupCheckBox Item { get { return Component as KryptonRibbonGroupCheckBox; } }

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
            if (Action != null)
            {
                Action.ExecuteAction();
            }
        }

        public override void Update()
        {
            if (Action != null)
            {
                KryptonRibbonGroupCheckBox checkBox = Item;
                checkBox.TextLine1 = Action.Text.Replace("&", "");
                checkBox.Enabled = Action.Enabled;
                checkBox.Checked = Action.Checked;
                checkBox.Visible = Action.Visible;
                checkBox.Tag = Action.Tag;
            }
        }
    }
}
