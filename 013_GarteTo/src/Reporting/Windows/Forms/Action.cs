/*
 * A command that can be bound to several WinForms menu and toolbar items at once. Each bound item
 * gets an ActionBind adapter. The adapter subscribes to the item's click and forwards it to
 * ExecuteAction, and its Update copies the action's text, tooltip, enabled, visible, checked and
 * shortcut state onto the item. Changing Text, ToolTip, Enabled, Visible or Checked pushes the new
 * state to every bound item. ExecuteAction raises Executing first and skips Execute if a handler
 * marks the event handled.
 */
namespace GarteTo.Reporting.Windows.Forms {

    public class Action {

        // Fields

        private object tag;
        private bool showTextInToolBar;
        private bool _checked;
        private System.Windows.Forms.Shortcut shortcut;
        /// <summary>
        /// executingHandler and executeHandler back the Executing and Execute events. They change
        /// only through the retrying add and remove accessors below.
        /// </summary>
        private Action.ExecutingEventHandler executingHandler;
        // GarteTo.Reporting.Windows.Forms.Action/ExecutingEventHandler Executing

        private System.EventHandler executeHandler;
        // System.EventHandler Execute

        private System.Collections.ArrayList binds = new System.Collections.ArrayList();
        private string name = string.Empty;
        private string text = string.Empty;
        private string toolTip = string.Empty;
        /// <summary>
        /// New actions start enabled and visible, so a control bound before any change is shown and
        /// clickable.
        /// </summary>
        private bool enabled = true;
        private bool visible = true;

        // Methods

        public Action() { }
        public Action(ActionCollection collection, string name, string text, string toolTip, bool showTextInToolBar, System.EventHandler execute) : this(collection, name, text, toolTip, showTextInToolBar, execute, System.Windows.Forms.Shortcut.None) { }
        /// <summary>
        /// A null collection throws NullReferenceException. A null execute adds no handler, since
        /// Delegate.Combine with null returns the existing delegate.
        /// </summary>
        public Action(ActionCollection collection, string name, string text, string toolTip, bool showTextInToolBar, System.EventHandler execute, System.Windows.Forms.Shortcut shortcut) {
            collection.Add(this);
            this.name = name;
            this.text = text;
            this.toolTip = toolTip;
            this.showTextInToolBar = showTextInToolBar;
            Execute += execute;
            this.shortcut = shortcut;
        }
        /// <summary>
        /// Picks an adapter by runtime type. ToolStripMenuItem and ToolStripButton are tested
        /// before their common base ToolStripItem, so they get adapters that also sync Checked, and
        /// menu items sync shortcut keys too. Any other ToolStripItem gets the generic adapter.
        /// Null throws an argument-null error, and an unsupported type throws ActionControlError
        /// with the type name.
        /// </summary>
        public void BindControl(object control) {
            if (control == null) {
                throw GarteTo.Framework.ExceptionBuilder.ArgumentNull("control");
            }
            if (control is System.Windows.Forms.ToolBarButton) {
                Bind(new Action.ToolBarButtonActionBind((System.Windows.Forms.ToolBarButton)control));
                return;
            }
            if (control is System.Windows.Forms.MenuItem) {
                Bind(new Action.MenuItemActionBind((System.Windows.Forms.MenuItem)control));
                return;
            }
            if (control is System.Windows.Forms.ToolStripMenuItem) {
                Bind(new Action.ToolStripMenuItemActionBind((System.Windows.Forms.ToolStripMenuItem)control));
                return;
            }
            if (control is System.Windows.Forms.ToolStripButton) {
                Bind(new Action.ToolStripButtonActionBind((System.Windows.Forms.ToolStripButton)control));
                return;
            }
            if (control is System.Windows.Forms.ToolStripItem) {
                Bind(new Action.ToolStripItemActionBind((System.Windows.Forms.ToolStripItem)control));
                return;
            }
            throw ReportingExceptionBuilder.ActionControlError(control.GetType().Name);
        }
        /// <summary>
        /// SetAction must come before UpdateControls, because each adapter's Update does nothing
        /// while its Action is null. With this order the new control shows the current state at
        /// once.
        /// </summary>
        public void Bind(ActionBind bind) {
            binds.Add(bind); bind.SetAction(this); UpdateControls();
        }
        /// <summary>
        /// Clearing the action first means later clicks on the control are ignored. The adapter's
        /// handler stays attached to the control, but it checks for a null Action.
        /// </summary>
        public void Unbind(ActionBind bind) {
            bind.SetAction(null); binds.Remove(bind); UpdateControls();
        }
        /// <summary>
        /// Clears every binding without refreshing. Controls keep their last state and ignore
        /// clicks, as their handlers check for a null Action.
        /// </summary>
        public void Unbind() {
            foreach (ActionBind bind in binds) {
                bind.SetAction(null);
            }
            binds.Clear();
        }
        /// <summary>
        /// Matches the bound control by reference; a control that was never bound is ignored.
        /// </summary>
        public void UnbindControl(object control) {
            ActionBind bind = GetBind(control);
            if (bind != null) {
                Unbind(bind);
            }
        }
        private ActionBind GetBind(object control) {
            foreach (ActionBind bind in binds) {
                if (bind.Component == control) return bind;
            }
            return null;
        }

        public object Tag {
            get {
                return tag;
            }
            set {
                tag = value;
            }
        }
        public string Name {
            get {
                return name;
            }
            set {
                name = value;
            }
        }
        public string Text {
            get {
                return text;
            }
            // Text, ToolTip, Enabled, Visible and Checked refresh bound controls only on a real
            // change. Name, Tag, ShowTextInToolBar and Shortcut do not, so their new values reach
            // controls at the next refresh.
            set {
                if (text != value) {
                    text = value; UpdateControls();
                }
            }
        }
        public string ToolTip {
            get {
                return toolTip;
            }
            set {
                if (toolTip != value) {
                    toolTip = value; UpdateControls();
                }
            }
        }
        public bool ShowTextInToolBar {
            get {
                return showTextInToolBar;
            }
            set {
                showTextInToolBar = value;
            }
        }
        public bool Enabled {
            get {
                return enabled;
            }
            set {
                if (enabled != value) {
                    enabled = value; UpdateControls();
                }
            }
        }
        public bool Visible {
            get {
                return visible;
            }
            set {
                if (visible != value) {
                    visible = value; UpdateControls();
                }
            }
        }
        public bool Checked {
            get {
                return _checked;
            }
            set {
                if (_checked != value) {
                    _checked = value; UpdateControls();
                }
            }
        }
        public System.Windows.Forms.Shortcut Shortcut {
            get {
                return shortcut;
            }
            set {
                shortcut = value;
            }
        }
        /// <summary>
        /// Reads the current delegate, builds the combined one, and stores it only if the field
        /// still holds what was read. Otherwise CompareExchange returns the newer value and the
        /// loop retries, so concurrent subscriptions are not lost.
        /// </summary>
        public event Action.ExecutingEventHandler Executing {
            add {
                Action.ExecutingEventHandler handler;
                Action.ExecutingEventHandler handler2 = executingHandler;
                do {
                    handler = handler2;
                    Action.ExecutingEventHandler handler3 = (Action.ExecutingEventHandler)System.Delegate.Combine(handler, value);
                    handler2 = System.Threading.Interlocked.CompareExchange<Action.ExecutingEventHandler>(ref executingHandler, handler3, handler);
                }
                while (handler2 != handler);
            }
            // Same retry loop with Delegate.Remove; removing a handler that is not subscribed
            // leaves the field unchanged.
            remove {
                Action.ExecutingEventHandler handler;
                Action.ExecutingEventHandler handler2 = executingHandler;
                do {
                    handler = handler2;
                    Action.ExecutingEventHandler handler3 = (Action.ExecutingEventHandler)System.Delegate.Remove(handler, value);
                    handler2 = System.Threading.Interlocked.CompareExchange<Action.ExecutingEventHandler>(ref executingHandler, handler3, handler);
                }
                while (handler2 != handler);
            }
        }
        /// <summary>
        /// Same lock-free add and remove pattern as Executing, for the Execute handlers.
        /// </summary>
        public event System.EventHandler Execute {
            add {
                System.EventHandler handler;
                System.EventHandler handler2 = executeHandler;
                do {
                    handler = handler2;
                    System.EventHandler handler3 = (System.EventHandler)System.Delegate.Combine(handler, value);
                    handler2 = System.Threading.Interlocked.CompareExchange<System.EventHandler>(ref executeHandler, handler3, handler);
                }
                while (handler2 != handler);
            }
            remove {
                System.EventHandler handler;
                System.EventHandler handler2 = executeHandler;
                do {
                    handler = handler2;
                    System.EventHandler handler3 = (System.EventHandler)System.Delegate.Remove(handler, value);
                    handler2 = System.Threading.Interlocked.CompareExchange<System.EventHandler>(ref executeHandler, handler3, handler);
                }
                while (handler2 != handler);
            }
        }


        // Publics

        public void ExecuteAction() {
            // All Executing handlers share one ExecutingEventArgs, and if any sets Handled,
            // Execute is not raised. ShowDialogAction uses this stage to replace its dialog before
            // Execute shows it.
            ExecutingEventArgs e = new ExecutingEventArgs();
            if (executingHandler != null) {
                executingHandler(this, e);
            }
            if ((executeHandler != null) && !e.Handled) {
                executeHandler(this, System.EventArgs.Empty);
            }
        }

        // Helpers

        private string ShortcutText(System.Windows.Forms.Shortcut s) {
            // Inserts a plus sign after a leading Ctrl or Alt in the enum name. CtrlS becomes
            // Ctrl+S, AltF4 becomes Alt+F4, CtrlShiftS becomes Ctrl+ShiftS, and ShiftF1 stays
            // unchanged.
            string text = s.ToString();
            if (text.StartsWith("Ctrl")) {
                text = text.Insert(4, "+");
            } else if (text.StartsWith("Alt")) {
                text = text.Insert(3, "+");
            }
            return text;
        }

        private void UpdateControls() {
            foreach (ActionBind bind in binds) {
                bind.Update();
            }
        }

        /// <summary>
        /// Makes an action show its Text wherever it is converted to a string, such as in list
        /// boxes.
        /// </summary>
        public override string ToString() {
            return Text;
        }


        // Nested
        private class ToolBarButtonActionBind : ActionBind {

            // Publics

            public ToolBarButtonActionBind(System.Windows.Forms.ToolBarButton toolBarButton) {
                // SetComponent calls Bind, which dereferences Parent, so the button must already
                // belong to a ToolBar.
                SetComponent(toolBarButton);
            }


            // Helpers

            private System.Windows.Forms.ToolBarButton ToolBarButton {
                get {
                    return Component as System.Windows.Forms.ToolBarButton;
                }
            }

            protected override void Bind() {
                // ToolBarButton has no click event of its own, so the adapter listens on the
                // parent ToolBar. Each button bound on that toolbar adds its own handler there.
                ToolBarButton.Parent.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(Parent_ButtonClick);
            }

            protected override void Unbind() {
                // A new delegate with the same target and method removes the earlier one, because
                // delegate equality compares both.
                ToolBarButton.Parent.ButtonClick -= new System.Windows.Forms.ToolBarButtonClickEventHandler(Parent_ButtonClick);
            }

            /// <summary>
            /// Text is copied only when ShowTextInToolBar is set, which leaves the text of
            /// icon-only buttons alone. A shortcut is appended to the tooltip, so tooltip Save with
            /// CtrlS becomes Save Ctrl+S.
            /// </summary>
            public override void Update() {
                if (this.Action != null) {
                    System.Windows.Forms.ToolBarButton button = ToolBarButton;
                    button.Pushed = this.Action.Checked;
                    button.Visible = this.Action.Visible;
                    button.Enabled = this.Action.Enabled;
                    button.ToolTipText = this.Action.ToolTip;
                    if (this.Action.ShowTextInToolBar) {
                        button.Text = this.Action.Text;
                    }
                    button.ToolTipText = this.Action.ToolTip;
                    button.Tag = this.Action.Tag;
                    if (this.Action.Shortcut != System.Windows.Forms.Shortcut.None) {
                        button.ToolTipText = button.ToolTipText + " " + this.Action.ShortcutText(this.Action.Shortcut);
                    }
                }
            }

            /// <summary>
            /// Every button click on the toolbar reaches each bound adapter, so comparing e.Button
            /// keeps other buttons from running this action.
            /// </summary>
            private void Parent_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e) {
                if (ToolBarButton == e.Button && this.Action != null) {
                    this.Action.ExecuteAction();
                }
            }
        }
        private class MenuItemActionBind : ActionBind {

            // Publics

            public MenuItemActionBind(System.Windows.Forms.MenuItem menuItem) {
                SetComponent(menuItem);
            }


            // Helpers

            private System.Windows.Forms.MenuItem MenuItem {
                get {
                    return Component as System.Windows.Forms.MenuItem;
                }
            }

            protected override void Bind() {
                MenuItem.Click += new System.EventHandler(MenuItem_Click);
            }

            protected override void Unbind() {
                MenuItem.Click -= new System.EventHandler(MenuItem_Click);
            }

            /// <summary>
            /// MenuItem takes Checked and the shortcut directly, with no tooltip involved.
            /// </summary>
            public override void Update() {
                if (this.Action != null) {
                    System.Windows.Forms.MenuItem item = MenuItem;
                    item.Text = this.Action.Text;
                    item.Visible = this.Action.Visible;
                    item.Enabled = this.Action.Enabled;
                    item.Checked = this.Action.Checked;
                    item.Shortcut = this.Action.Shortcut;
                    item.Tag = this.Action.Tag;
                }
            }

            private void MenuItem_Click(object sender, System.EventArgs e) {
                if (this.Action != null) {
                    this.Action.ExecuteAction();
                }
            }
        }
        private class ToolStripItemActionBind : ActionBind {

            // Publics

            public ToolStripItemActionBind(System.Windows.Forms.ToolStripItem toolStripItem) {
                SetComponent(toolStripItem);
            }

            public System.Windows.Forms.ToolStripItem ToolStripItem {
                get {
                    return Component as System.Windows.Forms.ToolStripItem;
                }
            }

            protected override void Bind() {
                ToolStripItem.Click += new System.EventHandler(ToolStripItem_Click);
            }

            private void ToolStripItem_Click(object sender, System.EventArgs e) {
                if (this.Action != null) {
                    this.Action.ExecuteAction();
                }
            }

            protected override void Unbind() {
                ToolStripItem.Click -= new System.EventHandler(ToolStripItem_Click);
            }

            /// <summary>
            /// The generic adapter syncs no Checked or shortcut state; subclasses add those after
            /// calling base.Update.
            /// </summary>
            public override void Update() {
                if (this.Action != null) {
                    ToolStripItem.ToolTipText = this.Action.ToolTip;
                    ToolStripItem.Enabled = this.Action.Enabled;
                    ToolStripItem.Visible = this.Action.Visible;
                    ToolStripItem.Text = this.Action.Text;
                    ToolStripItem.Tag = this.Action.Tag;
                }
            }
        }
        private class ToolStripMenuItemActionBind : ToolStripItemActionBind {

            // Publics

            public ToolStripMenuItemActionBind(System.Windows.Forms.ToolStripMenuItem toolStripMenuItem) : base(toolStripMenuItem) { }

            public System.Windows.Forms.ToolStripMenuItem ToolStripMenuItem {
                get {
                    return Component as System.Windows.Forms.ToolStripMenuItem;
                }
            }

            public override void Update() {
                base.Update();
                if (this.Action != null) {
                    ToolStripMenuItem.Checked = this.Action.Checked;
                    // Shortcut values are Keys combinations, so the cast keeps the same keys.
                    // ShowShortcutKeys hides the shortcut display when the shortcut is None.
                    ToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)(this.Action.Shortcut));
                    ToolStripMenuItem.ShowShortcutKeys = this.Action.Shortcut != System.Windows.Forms.Shortcut.None;
                }
            }
        }
        private class ToolStripButtonActionBind : ToolStripItemActionBind {

            // Publics

            public ToolStripButtonActionBind(System.Windows.Forms.ToolStripButton toolStripButton) : base(toolStripButton) { }

            public System.Windows.Forms.ToolStripButton ToolStripButton {
                get {
                    return Component as System.Windows.Forms.ToolStripButton;
                }
            }

            public override void Update() {
                base.Update();
                if (this.Action != null) {
                    // For buttons only Checked is added; the action's shortcut is not shown on a
                    // ToolStripButton.
                    ToolStripButton.Checked = this.Action.Checked;
                }
            }
        }

        /// <summary>
        /// Handlers receive ExecutingEventArgs and can set Handled to stop Execute from being
        /// raised.
        /// </summary>
        public delegate void ExecutingEventHandler(object sender, ExecutingEventArgs e);
    }

    /// <summary>
    /// Adapter between one Action and one UI component. Subclasses hook the component's click in
    /// Bind, remove it in Unbind, and copy action state onto the component in Update. The Action
    /// reference changes only through SetAction, which Action.Bind and Unbind call.
    /// </summary>
    public abstract class ActionBind {

        // Fields

        private Action action;
        private object component;


        // Methods

        protected abstract void Bind();
        protected abstract void Unbind();

        // Publics

        public abstract void Update();

        public Action Action {
            get {
                return action;
            }
        }

        public object Component {
            get {
                return component;
            }
        }

        // Helpers
        internal void SetAction(Action action) {
            this.action = action;
        }

        /// <summary>
        /// Unbind runs while the old component is still stored, and Bind runs after the new one is
        /// stored, because both read Component. Passing null only detaches from the old component.
        /// </summary>
        protected void SetComponent(object component) {
            if (this.component != null) {
                Unbind();
            }
            this.component = component;
            if (this.component != null) {
                Bind();
            }
        }
    }
}
