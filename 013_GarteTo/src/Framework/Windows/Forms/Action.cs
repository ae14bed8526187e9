using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace GarteTo.Framework.Windows.Forms
{
	/// <summary>
	/// A command of the user interface: text, tooltip, image, enabled and checked state and the
	/// Execute event. Controls are bound to it through its ActionList; a change of state updates
	/// every bound control, and a click on one runs ExecuteAction.
	/// </summary>
	[ToolboxItem(false)]
	[DesignTimeVisible(false)]
	[ExcludeDocumentation]
	[ComVisible(true)]
	public class Action : Component
	{
		private string id = string.Empty;
		private string text = string.Empty;
		private string tooltip = string.Empty;
		private int imageIndex = -1;
		private bool enabled = true;
		private bool checkedState;
		private ActionList actionList;
		private ArrayList binds = new ArrayList();

		public Action()
		{
		}

		public Action(IContainer container)
		{
			if(container != null)
				container.Add(this);
		}

		[DefaultValue("")]
		public string Id { get { return id; } set { id = value; } }

		[DefaultValue("")]
		[Localizable(true)]
		public string Text
		{
			get { return text; }
			set { text = value; UpdateBinds(); }
		}

		[DefaultValue("")]
		[Localizable(true)]
		public string Tooltip
		{
			get { return tooltip; }
			set { tooltip = value; UpdateBinds(); }
		}

		[DefaultValue(-1)]
		public int ImageIndex
		{
			get { return imageIndex; }
			set { imageIndex = value; UpdateBinds(); }
		}

		[DefaultValue(true)]
		public bool Enabled
		{
			get { return enabled; }
			set { enabled = value; UpdateBinds(); }
		}

		[DefaultValue(false)]
		public bool Checked
		{
			get { return checkedState; }
			set { checkedState = value; UpdateBinds(); }
		}

		[Browsable(false)]
		public ActionList ActionList
		{
			get { return actionList; }
		}

		public event EventHandler Execute;

		internal void SetActionList(ActionList actionList)
		{
			this.actionList = actionList;
		}

		/// <summary>
		/// Raises Execute with the control that was used as sender.
		/// </summary>
		public void ExecuteAction(object sender)
		{
			if(enabled && Execute != null)
				Execute(sender, EventArgs.Empty);
		}

		/// <summary>
		/// Binds a control (button, menu item, tool strip item ...) to the action, through a bind
		/// the action list makes for it; the control takes the action's state at once.
		/// </summary>
		public void Bind(object component)
		{
			if(component == null)
				throw ExceptionBuilder.ArgumentNull("component");
			if(IsBinded(component))
				return;
			if(actionList != null)
			{
				Action other = actionList.GetAction(component);
				if(other != null)
					other.Unbind(component);
			}
			ActionBind bind = actionList != null ? actionList.CreateBind(this, component) : new ActionList().CreateBind(this, component);
			bind.SetAction(this);
			bind.SetComponent(component);
			binds.Add(bind);
			bind.Update();
		}

		public void Unbind(object component)
		{
			for(int i = binds.Count - 1; i >= 0; i--)
			{
				ActionBind bind = (ActionBind)binds[i];
				if(bind.Component == component)
				{
					bind.SetComponent(null);
					binds.RemoveAt(i);
				}
			}
		}

		public bool IsBinded(object component)
		{
			foreach(ActionBind bind in binds)
				if(bind.Component == component)
					return true;
			return false;
		}

		/// <summary>
		/// Copies the state to every bound control.
		/// </summary>
		public void UpdateBinds()
		{
			foreach(ActionBind bind in binds)
				bind.Update();
		}

		public override string ToString()
		{
			return string.IsNullOrEmpty(id) ? text : id;
		}
	}

	/// <summary>
	/// Binds a tool strip button: as a tool strip item, plus the checked state.
	/// </summary>
	[ExcludeDocumentation]
	internal class ToolStripButtonBind : ToolStripItemBind
	{
		public System.Windows.Forms.ToolStripButton ToolStripButton
		{
			get { return Component as System.Windows.Forms.ToolStripButton; }
		}

		public override void Update()
		{
			base.Update();
			ToolStripButton.Checked = Action.Checked;
		}
	}
}
