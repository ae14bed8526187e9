using System;

using System.Windows.Forms;

namespace rensaFen.Viewer
{

 public class ButtonActionBind : GarteTo.Reporting.Windows.Forms.ActionBind
 {

  public ButtonActionBind(ToolBarButton button)
  {
 this.SetComponent(button);
 }


  public System.Windows.Forms.Button Button
  {

   get { return this.Component as System.Windows.Forms.Button; }

   }

  protected override void Bind()
  {

 this.Button.Click += new EventHandler(Button_Click);

  }

 protected override void Unbind()

 {

 // This delegate equals the one Bind added, so it detaches that handler.
 this.Button.Click -= new EventHandler(Button_Click);

 }

 /// <summary>
 /// Does nothing until an action is attached, then mirrors its enabled state, caption and
 /// visibility.
 /// </summary>
 public override void Update()
 {

 if (this.Action != null)
 {

 System.Windows.Forms.Button button = this.Button;

 button.Enabled = Action.Enabled;

 button.Text = this.Action.Text;

 button.Visible = this.Action.Visible;

 }

  }

  private void Button_Click(object sender, EventArgs e)
  {
 if (this.Action != null)
 {
 this.Action.ExecuteAction();
 }
 }

 }

}
