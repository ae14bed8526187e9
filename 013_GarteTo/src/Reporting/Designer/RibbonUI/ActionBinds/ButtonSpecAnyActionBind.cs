using System;
using ComponentFactory.Krypton.Toolkit;
using GarteTo.Reporting.Windows.Forms;

namespace GarteTo.Reporting.Designer.RibbonUI.ActionBinds
{
    /// <summary>
    /// Links a button spec (the application menu's buttons) to a designer action. A click runs
    /// the action, and Update copies the action's state onto the button.
    /// </summary>
    class ButtonSpecAnyActionBind : ActionBind
    {
        public ButtonSpecAnyActionBind(ButtonSpecAny item)
        {
            SetComponent(item);
        }

        ButtonSpecAny Item { get { return Component as ButtonSpecAny; } }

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
                ButtonSpecAny button = Item;
                button.Text = Action.Text.Replace("&", "");
                button.Enabled = Action.Enabled ? ButtonEnabled.True : ButtonEnabled.False;
                button.Visible = Action.Visible;
                button.Tag = Action.Tag;
            }
        }
    }
}
