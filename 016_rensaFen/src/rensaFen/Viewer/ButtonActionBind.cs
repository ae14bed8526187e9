/*
 * Links an action to a Windows Forms button or a toolbar button: binding hooks the click event,
 * updating copies the action's enabled, text and visible state onto the control, and a click runs
 * the action.
 */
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

 if (this.Button != null)
 this.Button.Click += new EventHandler(Button_Click);
 else if (this.Component is ToolBarButton)
 ((ToolBarButton)this.Component).Parent.ButtonClick += new ToolBarButtonClickEventHandler(ToolBar_ButtonClick);

  }

 protected override void Unbind()

 {

 if (this.Button != null)
 this.Button.Click -= new EventHandler(Button_Click);
 else if (this.Component is ToolBarButton && ((ToolBarButton)this.Component).Parent != null)
 ((ToolBarButton)this.Component).Parent.ButtonClick -= new ToolBarButtonClickEventHandler(ToolBar_ButtonClick);

 }

 public override void Update()
 {

 if (this.Action != null)
 {

 System.Windows.Forms.Button button = this.Button;

 ToolBarButton toolBarButton = this.Component as ToolBarButton;
 // A toolbar button component returns here, so the plain button path below is skipped.
 if (button == null && toolBarButton != null)
 {
 toolBarButton.Enabled = Action.Enabled;
 toolBarButton.Text = this.Action.Text;
 toolBarButton.Visible = this.Action.Visible;
 return;
 }

 button.Enabled = Action.Enabled;

 button.Text = this.Action.Text;

 button.Visible = this.Action.Visible;

 }

  }

  private void ToolBar_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
  {
 // Each binding on that toolbar sees every click; only the clicked button's binding runs its
 // action.
 if (object.ReferenceEquals(e.Button, this.Component))
 {
 Button_Click(sender, e);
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
