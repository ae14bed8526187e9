/*
 * Base user control for designer tool panels that attaches itself to a ReportDesigner and binds
 * its own child controls to the designer's named actions. Assigning Designer unregisters the tool
 * from the previous designer's Tools and unbinds its recorded controls. It then registers with the
 * new designer and calls BindControls, where subclasses call BindControl for each action they
 * expose. Disposing clears Designer, which runs the same teardown.
 */
using GarteTo.Reporting.DOM.Design;
using System.Windows.Forms;
using System.Collections;
using System.ComponentModel;

using GarteTo.Reporting.Components;
using GarteTo.Reporting.Components.Design;

namespace GarteTo.Reporting.Designer
{
	/// <summary>
	/// Base class for other designer form controls.
	/// </summary>
	[ToolboxItem(false)]
	public class DesignerToolControl : System.Windows.Forms.UserControl, IDesignerTool
	{
		#region Fields
		private System.ComponentModel.Container components;
		private ReportDesigner designer;
		/// <summary>
		/// Holds two-element object arrays of action name and bound control, filled by BindControl
		/// and read by InternalUnbindControls.
		/// </summary>
		private ArrayList controls = new ArrayList();
		#endregion
		#region Constructor
		public DesignerToolControl()
		{
			InitializeComponent();
		}
		#endregion
		#region Dispose
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
                if (components != null)
                {
                    components.Dispose();
                }

				// Going through the setter rather than the field also removes this tool from the
				// designer's Tools and unbinds its controls.
				this.Designer = null;
			}

			base.Dispose( disposing );
		}
		#endregion
		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion
		#region Public IDesignerTool propreties

		/// <summary>
		/// Designer object.
		/// </summary>
		[DefaultValue(null)]
		public virtual ReportDesigner Designer
		{
			get{return designer;}
			set
			{
				if (value != designer)
				{
					if (designer != null)
					{
						designer.Tools.Remove(this);
					}

					// Unbinding runs before the field changes because InternalUnbindControls only
					// acts while Designer is set, and it looks the actions up on the designer
					// being left.
					if (designer != null)
					{
						InternalUnbindControls();
					}

					designer = value;

					if (designer != null)
					{
						designer.Tools.Add(this);
					}

					// Binding comes after the assignment, since BindControl does nothing while
					// Designer is null.
					if (designer != null)
					{
						InternalBindControls();
					}
				}
			}
		}

		/// <summary>
		/// Updates tool.
		/// </summary>
		public virtual void UpdateTool(DesignerToolArgs args)
		{}

		[Editor(typeof(GarteTo.Reporting.Components.Design.AboutEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public string About
		{
			get
			{
				return GarteTo.Reporting.Components.Design.AboutForm.Copyright;	
			}
		}
		#endregion

		/// <summary>
		/// Sets standard status text.
		/// </summary>
		/// <param name="text"></param>
		public virtual void SetStatusText(string text) {}

		#region Internal methods
		protected void InternalBindControls()
		{
			// Clearing first means the record afterwards holds only pairs bound for the current
			// designer.
			controls.Clear();
			BindControls();
		}

		protected void InternalUnbindControls()
		{
			if (this.Designer != null)
			{
				for(int i=0;i<controls.Count;i++)
				{
					object[] items = (object[])controls[i];
					string actionName = (string)items[0];
					this.Designer.Actions[actionName].UnbindControl(items[1]);
					controls.Remove(0);
				}
				UnbindControls();
			}
		}

		protected virtual void BindControls()
		{}
		protected virtual void UnbindControls()
		{}
		#endregion

		/// <summary>
		/// Describes action controles
		/// </summary>
		/// <param name="actionName"> - name of action</param>
		/// <param name="control"> - control instance</param>
		protected void BindControl(string actionName, object control)
		{
			if (this.Designer != null)
			{
				controls.Add(new object[] {actionName, control});
				this.Designer.Actions[actionName].BindControl(control);
			}
		}

	}
}
