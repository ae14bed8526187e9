/*
 * Extends the toolkit context menu to raise TrackingMenuItem with the item under the mouse, or
 * with null when no item is tracked any longer. The toolkit exposes none of this publicly, so the
 * class reads private fields by reflection: the base menu's displayed visual menu, the view
 * manager's target, and the active view's menu item. Opened finds the visual menu and hooks its
 * mouse events; MouseMove raises the event only when the item changes; MouseLeave and Closed clear
 * it; and Closed unhooks the handlers.
 */
namespace GarteTo.Reporting.Designer.RibbonUI.Controls
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using ComponentFactory.Krypton.Toolkit;
    using System.Reflection;
    using System.Reflection.Emit;

    /// <summary>
    /// Represents a Krypton context menu.
    /// </summary>
    internal class KryptonContextMenuP : KryptonContextMenu
    {
        #region Fields
        private VisualContextMenu _visualContextMenu;
        private ViewContextMenuManager _viewContextMenuManager;
        /// <summary>
        /// The first two field infos are looked up once in the constructor; _menuItemFieldInfo is
        /// looked up on the first mouse move, from the type of the view active at that moment, and
        /// is then reused.
        /// </summary>
        private FieldInfo _contextMenuFieldInfo;
        private FieldInfo _targetFieldInfo;
        private FieldInfo _menuItemFieldInfo;
        /// <summary>
        /// The last item reported, kept so the event is raised only when the item changes and a
        /// null is sent only when something was tracked.
        /// </summary>
        private KryptonContextMenuItem _trackingMenuItem;
        #endregion

        #region Events
        /// <summary>
        /// Occurs when current tracking menu item is changed.
        /// </summary>
        internal event EventHandler<TrackingMenuItemEventArgs> TrackingMenuItem;
        private void OnTrackingMenuItem(TrackingMenuItemEventArgs e)
        {
            // Copying the delegate to a local keeps a handler removed between the null check and
            // the call from leaving a null invocation.
            EventHandler<TrackingMenuItemEventArgs> handler = TrackingMenuItem;
            if (handler != null)
                handler(this, e);
        }
        #endregion

        /// <summary>
        /// NonPublic with Instance is needed to reach the toolkit's private instance fields.
        /// </summary>
        private BindingFlags bindingFlags = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetField;

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the KryptonContextMenu class.
        /// </summary>
        public KryptonContextMenuP()
        {
            // BaseType is the toolkit menu only while the runtime type is this class itself; in a
            // further subclass the lookup would search this class instead.
            _contextMenuFieldInfo = GetType().BaseType.GetField("_contextMenu", bindingFlags);
            _targetFieldInfo = typeof(ViewContextMenuManager).GetField("_target", bindingFlags);
            Opened += new EventHandler(KryptonContextMenuP_Opened);
            Closed += new ToolStripDropDownClosedEventHandler(KryptonContextMenuP_Closed);
        }
        #endregion

        /// <summary>
        /// Subscribers get one null notification on close if an item was being tracked.
        /// </summary>
        void KryptonContextMenuP_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            if (_trackingMenuItem != null)
            {
                _trackingMenuItem = null;
                OnTrackingMenuItem(new TrackingMenuItemEventArgs(null));
            }

            if (_visualContextMenu != null)
            {
                // Removing a freshly created delegate works because delegate equality compares
                // target and method.
                _visualContextMenu.MouseMove -= new MouseEventHandler(_visualContextMenu_MouseMove);
                _visualContextMenu.MouseLeave -= new EventHandler(_visualContextMenu_MouseLeave);
            }
        }

        void KryptonContextMenuP_Opened(object sender, EventArgs e)
        {
            _trackingMenuItem = null;
            // The private field is read anew on every open and is not cached across showings.
            _visualContextMenu = _contextMenuFieldInfo.GetValue(this) as VisualContextMenu;
            
            if (_visualContextMenu != null)
            {
                _viewContextMenuManager = _visualContextMenu.ViewContextMenuManager;
                _visualContextMenu.MouseMove += new MouseEventHandler(_visualContextMenu_MouseMove);
                _visualContextMenu.MouseLeave += new EventHandler(_visualContextMenu_MouseLeave);
            }
        }

        void _visualContextMenu_MouseLeave(object sender, EventArgs e)
        {
            if (_trackingMenuItem != null)
            {
                _trackingMenuItem = null;
                OnTrackingMenuItem(new TrackingMenuItemEventArgs(null));
            }
        }

        void _visualContextMenu_MouseMove(object sender, EventArgs e)
        {
            // With no target, the move is ignored and the tracked item stays as it was.
            IContextMenuTarget viewContextMenuManagerTarget = _targetFieldInfo.GetValue(_viewContextMenuManager) as IContextMenuTarget;
            
            if (viewContextMenuManagerTarget != null)
            {
                ViewBase target = viewContextMenuManagerTarget.GetActiveView();
                if (_menuItemFieldInfo == null)
                {
                    // A null result is not cached as a value, so the lookup runs again on the next
                    // move.
                    _menuItemFieldInfo = target.GetType().GetField("_menuItem", bindingFlags);
                }

                KryptonContextMenuItem newTrackingMenuItem = null;
                try
                {
                    // If the active view differs in type from the view the field was found on,
                    // GetValue throws and the catch clears the tracked item without raising the
                    // event.
                    newTrackingMenuItem = _menuItemFieldInfo.GetValue(target) as KryptonContextMenuItem;
                }
                catch
                {
                    _trackingMenuItem = null;
                }

                // A move over something that is not a menu item, such as a separator, changes
                // nothing and raises nothing.
                if (newTrackingMenuItem != null)
                {
                    if (_trackingMenuItem != newTrackingMenuItem)
                        OnTrackingMenuItem(new TrackingMenuItemEventArgs(newTrackingMenuItem));
                        
                    _trackingMenuItem = newTrackingMenuItem;
                }
            }
        }
    }

    /// <summary>
    /// Carries the item now under the mouse; MenuItem is null when the pointer has left the menu or
    /// the menu has closed.
    /// </summary>
    internal class TrackingMenuItemEventArgs : EventArgs
    {
        private KryptonContextMenuItem _menuItem;

        public KryptonContextMenuItem MenuItem
        {
            get { return _menuItem; }
            set { _menuItem = value; }
        }

        public TrackingMenuItemEventArgs(KryptonContextMenuItem menuItem)
        {
            _menuItem = menuItem;
        }
    }
}
