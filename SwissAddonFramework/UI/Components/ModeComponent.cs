using System;
using SwissAddonFramework.UI.EventHandling;
using SwissAddonFramework.UI.EventHandling.ItemEvents;

namespace SwissAddonFramework.UI.Components
{
    /// <summary>
    /// A component of a form whose event handlers are bound to form modes: a handler runs only while
    /// the form is in one of the modes it was added for.
    /// </summary>
    public abstract class ModeComponent
    {
        /// <summary>One flag per client form mode (the flag of mode n is 1 &lt;&lt; n).</summary>
        [Flags]
        public enum FormModes
        {
            All = 0x7F
        }

        internal static FormModes ToFormModes(int formMode)
        {
            return (FormModes)(1 << formMode);
        }

        /// <summary>The unique id of the form the component is on, null while it is on none.</summary>
        protected abstract string HandlerFormUID { get; }

        /// <summary>The item the handlers listen to, null for the whole form.</summary>
        protected abstract string HandlerItemUID { get; }

        /// <summary>The grid or matrix column the handlers listen to, null for any.</summary>
        protected virtual string HandlerColUID { get { return null; } }

        public void AddHandler_ItemPressed(FormModes modes, ItemPressedEventHandler before, ItemPressedEventHandler after)
        {
            ItemEventDispatcher.Add(HandlerFormUID, HandlerItemUID, HandlerColUID, SAPbouiCOM.BoEventTypes.et_ITEM_PRESSED, modes, before, after);
        }

        /// <summary>The handler runs after the press.</summary>
        public void AddHandler_ItemPressed(FormModes modes, ItemPressedEventHandler after)
        {
            AddHandler_ItemPressed(modes, null, after);
        }

        public void AddHandler_ItemPressed(ItemPressedEventHandler before, ItemPressedEventHandler after)
        {
            AddHandler_ItemPressed(FormModes.All, before, after);
        }
    }
}
