/*
 * Binds a button to an action: a click runs the action, and Update copies the action's text,
 * enabled state and image index onto the button.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace GarteTo.Framework.Windows.Forms
{
    /// <exclude/>
    [ExcludeDocumentation]
    [ComVisible(true)]
    public class ButtonBind : ActionBind
    {
        /// <summary>
        /// Null when the bound component is not a ButtonBase; in that case Bind, Unbind and Update
        /// throw.
        /// </summary>
        public ButtonBase Button
        {
            get { return base.Component as ButtonBase; }
        }

        protected override void  Bind()
        {
            this.Button.Click += new EventHandler(Control_Click);
        }

        protected override void  Unbind()
        {
            this.Button.Click -= new EventHandler(Control_Click);
        }

        public override void Update()
        {
            this.Button.Text = Action.Text;
            this.Button.Enabled = Action.Enabled;
            this.Button.ImageIndex = Action.ImageIndex;
        }

        private void Control_Click(object sender, EventArgs e)
        {
            this.Action.ExecuteAction(sender);
        }
    }
}
