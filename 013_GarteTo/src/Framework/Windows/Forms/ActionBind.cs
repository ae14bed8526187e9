using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using GarteTo.Framework.Utilities;

namespace GarteTo.Framework.Windows.Forms
{
	/// <summary>
	/// Serves as a base class for data binds to the specified action.
	/// </summary>
	[ExcludeDocumentation]
	[ComVisible(true)]
	public abstract class ActionBind
	{
		#region data

		Action action;
		object component;
		
		#endregion 


		#region properties

		/// <summary>
		/// Gets the action binded with the bind object.
		/// </summary>
		public Action Action
		{
			get 
			{
				return action;
			}
		}

		/// <summary>
		/// Gets the binded component.
		/// </summary>
		public object Component
		{
			get 
			{
				return component;
			}
		}

		#endregion 

		#region methods

		/// <summary>
		/// Binds the action to the component.
		/// </summary>
		protected abstract void Bind();

		/// <summary>
		/// Unbinds the action from the component.
		/// </summary>
		protected abstract void Unbind();

		#endregion 

		#region internal & protected methods

		/// <summary>
		/// Sets the linked action.
		/// </summary>
		/// <param name="action">The Action to link.</param>
		internal void SetAction(Action action)
		{
			this.action = action;
		}

		/// <summary>
		/// Creates component bind.
		/// </summary>
		/// <param name="component">The component for binding.</param>
		internal void SetComponent(object component)
		{
			// The old component is unbound before the field is replaced, because Unbind reaches
			// the component through Component.
			if(this.component!=null)
				Unbind();
			
			this.component = component;

			// Passing null only removes the binding. Passing the same component again unbinds and
			// rebinds it, so Click is never subscribed twice.
			if(this.component!=null)
				Bind();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ActionBind"/> class.
		/// </summary>
		protected ActionBind()
		{
		}
		#endregion 

		#region Update ()

		/// <summary>
		/// Performs binding update.
		/// </summary>
		public abstract void Update();
		#endregion 
	}

	/// <summary>
	/// Creates MenuItem to Action binding.
	/// </summary>
	[ExcludeDocumentation]
	[ComVisible(true)]
	public class MenuItemBind: ActionBind
	{
		#region properties

		/// <summary>
		/// Gets the MenuItem binded to action.
		/// </summary>
		public System.Windows.Forms.MenuItem Item
		{
			get 
			{
				// Binding needs a MenuItem component. Any other type makes Item null, and then
				// Bind throws.
				return Component as System.Windows.Forms.MenuItem;
			}
		}	

		#endregion 

		#region methods

		/// <summary>
		/// Performs binding.
		/// </summary>
		protected override void Bind()
		{
			Item.Click += new EventHandler(Item_Click);
		}

		/// <summary>
		/// Performs unbinding.
		/// </summary>
		protected override void Unbind()
		{
			// Removal works with a new delegate because delegates with the same target and method
			// compare equal.
			Item.Click -= new EventHandler(Item_Click);
		}

		/// <summary>
		/// Performs action update.
		/// </summary>
		public override void Update()
		{
			// An action must be set through SetAction before Update or a click.
			Item.Text = Action.Text;
			Item.Enabled = Action.Enabled;
			Item.Checked = Action.Checked;
		}	
		#endregion 

		#region events

		private void Item_Click(object sender, EventArgs e)
		{
			Action.ExecuteAction(sender);
		}

		#endregion 
	}
}
