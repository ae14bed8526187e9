using System;

using System.ComponentModel;

using System.Collections;



namespace GarteTo.Framework.Windows.Forms

{

	[ExcludeDocumentation]

	[ToolboxItem(false)]

	[ProvideProperty("Action", typeof(object))]

	[System.Runtime.InteropServices.ComVisible(true)]

	public class ActionList: Component, IExtenderProvider, ISupportInitialize

	{

		

		#region Member fields

		/// <summary>
		/// Actions can be added here only if no other ActionList owns them (see
		/// actions_ElementAdded).
		/// </summary>
		ActionCollection actions = new ActionCollection(); 

		/// <summary>
		/// Holds ActionInfo entries queued by SetAction between BeginInit and EndInit.
		/// </summary>
		ArrayList actionsInfo = new ArrayList();

		bool initializationMode;

		EventHandler update;

		#endregion



		#region ActionInfo structure



		private struct ActionInfo

		{	

			public Action action;

			public object component;



			public ActionInfo(Action action, object component)

			{

				this.action = action;

				this.component = component;

			}

		}

		#endregion



		#region Construction

		/// <summary>

		/// Initializes a new instance of the ActionList class.

		/// </summary>

		public ActionList()

		{

			Initialize();

		}



		/// <summary>

		/// Initializes a new instance of the ActionList class.

		/// </summary>

		/// <param name="container">

		/// The <see cref="System.ComponentModel.IContainer"/> to add this component to, or null if this component cannot be added to a container.

		/// </param>

		public ActionList(IContainer container)

		{

			container.Add(this);

			Initialize();

		}



		void Initialize()

		{

			actions.ElementAdded += new ActionCollection.CollectionChanged(actions_ElementAdded);

			actions.ElementRemoved += new ActionCollection.CollectionChanged(actions_ElementRemoved);

		}

		#endregion



		#region Public Properties

		/// <summary>

		/// Gets the actions associated with this ActionList.

		/// </summary>

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]

		public ActionCollection Actions { get { return actions; } }



		#endregion



		#region Public Methods

		/// <summary>

		/// Set an action to the component.

		/// </summary>

		/// <param name="component">The component to set the action to.</param>

		/// <param name="action">The Action to associate with the component.</param>

		[Category("Actions")]

		[DefaultValue(null)]

		public void SetAction(object component, Action action)

		{

			// A null component throws even during initialization.
			if (component == null)throw new ArgumentNullException();

			// Between BeginInit and EndInit the pair is only queued, in call order. EndInit
			// replays the queue once the list is fully set up.
			if (InitializationMode) 

			{

				actionsInfo.Add(new ActionInfo(action, component));

				return;

			}

			

			// A non-null action binds the component. A null action unbinds whichever action is
			// bound to it now, and does nothing if none is.
			if (action != null) {action.Bind(component);}

			else

			{

				Action tmp = GetAction(component);

				if (tmp != null) { tmp.Unbind(component); } 

			}

		}



		/// <summary>

		/// Gets the action attached to the specified component.

		/// </summary>

		/// <param name="component">The component to retrieve the Action from.</param>

		/// <returns>The Action attached to the control.</returns>

		[DefaultValue(null)]

		[Category("Actions")]

		public Action GetAction(object component)

		{

			// Returns the first action, in collection order, that reports the component as bound,
			// or null if none does.
			foreach (Action ac in this.Actions)

			{

				if (ac.IsBinded(component)) { return ac; }

			}

			return null;

		}



		/// <summary>

		/// Specifies whether this object can provide its extender properties to the specified object.

		/// </summary>

		/// <param name="extendee">The object to receiving the extender properties.</param>

		/// <returns>true if this object can provide extender properties to the specified object; otherwise, false.</returns>

		public bool CanExtend(object extendee)

		{

			// The extender property "Action" is offered only for the types accepted by
			// IsActionTarget.
			return IsActionTarget(extendee);

		}

		#endregion



		#region Event handlers



		void actions_ElementAdded(Action action)

		{

			// An action belongs to at most one ActionList. Adding it again to the same list is
			// allowed, but adding one owned by another list throws.
			if ((action.ActionList != null) && (action.ActionList != this)) { throw new InvalidOperationException(); }

				

			action.SetActionList(this);

		}



		void actions_ElementRemoved(Action action)

		{

			// Removing an action from the collection clears its owner, so it can be added to
			// another list.
			action.SetActionList(null);

		}



		#endregion



		#region Virtual methods



		/// <summary>

		/// When overridden in a derived class, specifies whether the specified object can support actions.

		/// </summary>

		/// <param name="component">The object to test for action support.</param>

		/// <returns>true if the object supports actions; otherwise, false.</returns>

		public virtual bool IsActionTarget(object component)

		{

            // Derived classes that override CreateBind should widen this test to match.
            return (component is System.Windows.Forms.ButtonBase) || 

				(component is System.Windows.Forms.ToolBarButton) ||

				(component is System.Windows.Forms.MenuItem) ||

                (component is System.Windows.Forms.ToolStripItem);

		}



		/// <summary>

		/// When overridden in a derived class, returns a bind instance for the specified component.

		/// </summary>

		/// <param name="action">An Action instance.</param>

		/// <param name="component">The component which is associated with the Action.</param>

		/// <returns>An ActionBind instance for the component.</returns>

		public virtual ActionBind CreateBind(Action action, object component)

		{

			// The order matters: ToolStripMenuItem and ToolStripButton derive from ToolStripItem,
			// so they must be tested before it or they get the plain ToolStripItemBind. A type
			// that matches nothing throws.
			if (component is System.Windows.Forms.ButtonBase) { return new ButtonBind(); }

			if (component is System.Windows.Forms.ToolBarButton) { return new ToolButtonBind(); }

			if (component is System.Windows.Forms.MenuItem) { return new MenuItemBind(); }

			if (component is System.Windows.Forms.ToolStripMenuItem) { return new ToolStripMenuItemBind(); }

			if (component is System.Windows.Forms.ToolStripButton) { return new ToolStripButtonBind(); }

			if (component is System.Windows.Forms.ToolStripItem) { return new ToolStripItemBind(); }

			throw new ArgumentException();			

		}

		#endregion



		#region Update event

		/// <summary>

		/// Indicates that the actions in this list need to update themselves.

		/// </summary>

		public void UpdateActions()

		{

			// Does nothing when no handler is attached.
			if (update != null) { update(this, EventArgs.Empty); }

		}



		/// <summary>

		/// Occurs when the action lists needs to update the state of all actions.

		/// </summary>

		public event EventHandler Update { add { update += value; } remove { update -= value; } }

			

		#endregion



		#region ISupportInitialize Members

		/// <summary>

		/// Signals the object that initialization is starting.

		/// </summary>

		public void BeginInit() { initializationMode = true; }

		

		/// <summary>

		/// Signals the object that initialization is complete.

		/// </summary>

		public void EndInit() 

		{ 

			// The flag is cleared before the replay, so SetAction binds at once. Otherwise it
			// would add to actionsInfo again while that list is being enumerated.
			initializationMode = false;

			foreach (ActionInfo info in actionsInfo) {SetAction(info.component, info.action); }

			// The queue is emptied so a later BeginInit/EndInit pair does not replay these
			// bindings.
			actionsInfo.Clear();

		}

		#endregion

		#region Properties

		/// <summary>

		/// Indicates whether the action list is in the initialization mode.

		/// </summary>

		protected bool InitializationMode { get { return initializationMode; } }

		#endregion

	}

}
