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
            Undefined = 0,
            Find = 1,
            OK = 2,
            Update = 4,
            Add = 8,
            All = 0x7F
        }

        internal static FormModes ToFormModes(int formMode)
        {
            return (FormModes)(1 << formMode);
        }

        /// <summary>The client's mode of a single mode flag.</summary>
        internal static SAPbouiCOM.BoFormMode ToBoFormMode(FormModes mode)
        {
            int n = 0;
            while (n < 7 && (int)mode != 1 << n)
                n++;
            return n < 7 ? (SAPbouiCOM.BoFormMode)n : SAPbouiCOM.BoFormMode.fm_OK_MODE;
        }

        /// <summary>The component whose events the handlers get as EventSource (an item), or null.</summary>
        protected virtual Item HandlerSource { get { return this as Item; } }

        private void AddHandler(SAPbouiCOM.BoEventTypes eventType, FormModes modes, Delegate before, Delegate after)
        {
            ItemEventDispatcher.Add(HandlerFormUID, HandlerItemUID, HandlerColUID, eventType, modes, before, after, HandlerSource);
        }

        /// <summary>The unique id of the form the component is on, null while it is on none.</summary>
        protected abstract string HandlerFormUID { get; }

        /// <summary>The item the handlers listen to, null for the whole form.</summary>
        protected abstract string HandlerItemUID { get; }

        /// <summary>The grid or matrix column the handlers listen to, null for any.</summary>
        protected virtual string HandlerColUID { get { return null; } }

        public void AddHandler_ItemPressed(FormModes modes, ItemPressedEventHandler before, ItemPressedEventHandler after)
        {
            AddHandler(SAPbouiCOM.BoEventTypes.et_ITEM_PRESSED, modes, before, after);
        }

        /// <summary>The handler runs before the press and may refuse it (ExecuteSAPAction = false), as the callers use it.</summary>
        public void AddHandler_ItemPressed(FormModes modes, ItemPressedEventHandler before)
        {
            AddHandler_ItemPressed(modes, before, null);
        }

        public void AddHandler_ItemPressed(ItemPressedEventHandler before, ItemPressedEventHandler after)
        {
            AddHandler_ItemPressed(FormModes.All, before, after);
        }

        public void AddHandler_Click(FormModes modes, ClickEventHandler before, ClickEventHandler after)
        {
            AddHandler(SAPbouiCOM.BoEventTypes.et_CLICK, modes, before, after);
        }

        public void AddHandler_Click(FormModes modes, ClickEventHandler after)
        {
            AddHandler_Click(modes, null, after);
        }

        public void AddHandler_Click(ClickEventHandler before, ClickEventHandler after)
        {
            AddHandler_Click(FormModes.All, before, after);
        }

        public void AddHandler_Validate(FormModes modes, ValidateEventHandler before, ValidateEventHandler after)
        {
            AddHandler(SAPbouiCOM.BoEventTypes.et_VALIDATE, modes, before, after);
        }

        public void AddHandler_Validate(FormModes modes, ValidateEventHandler after)
        {
            AddHandler_Validate(modes, null, after);
        }

        public void AddHandler_Validate(ValidateEventHandler before, ValidateEventHandler after)
        {
            AddHandler_Validate(FormModes.All, before, after);
        }

        public void AddHandler_Select(FormModes modes, ComboSelectEventHandler before, ComboSelectEventHandler after)
        {
            AddHandler(SAPbouiCOM.BoEventTypes.et_COMBO_SELECT, modes, before, after);
        }

        /// <summary>The handler runs before the choice and may refuse it (ExecuteSAPAction = false), as the callers use it.</summary>
        public void AddHandler_Select(FormModes modes, ComboSelectEventHandler before)
        {
            AddHandler_Select(modes, before, null);
        }

        public void AddHandler_ComboSelect(FormModes modes, ComboSelectEventHandler before, ComboSelectEventHandler after)
        {
            AddHandler(SAPbouiCOM.BoEventTypes.et_COMBO_SELECT, modes, before, after);
        }

        public void AddHandler_ComboSelect(FormModes modes, ComboSelectEventHandler after)
        {
            AddHandler_ComboSelect(modes, null, after);
        }

        public void AddHandler_LinkPressed(FormModes modes, LinkPressedEventHandler before, LinkPressedEventHandler after)
        {
            AddHandler(SAPbouiCOM.BoEventTypes.et_MATRIX_LINK_PRESSED, modes, before, after);
        }

        public void AddHandler_LinkPressed(FormModes modes, LinkPressedEventHandler after)
        {
            AddHandler_LinkPressed(modes, null, after);
        }

        public void AddHandler_DoubleClick(FormModes modes, DoubleClickEventHandler before, DoubleClickEventHandler after)
        {
            AddHandler(SAPbouiCOM.BoEventTypes.et_DOUBLE_CLICK, modes, before, after);
        }

        public void AddHandler_DoubleClick(FormModes modes, DoubleClickEventHandler after)
        {
            AddHandler_DoubleClick(modes, null, after);
        }

        public void AddHandler_GotFocus(FormModes modes, GotFocusEventHandler before, GotFocusEventHandler after)
        {
            AddHandler(SAPbouiCOM.BoEventTypes.et_GOT_FOCUS, modes, before, after);
        }

        public void AddHandler_LostFocus(FormModes modes, LostFocusEventHandler before, LostFocusEventHandler after)
        {
            AddHandler(SAPbouiCOM.BoEventTypes.et_LOST_FOCUS, modes, before, after);
        }

        public void AddHandler_KeyDown(FormModes modes, KeyDownEventHandler after)
        {
            AddHandler(SAPbouiCOM.BoEventTypes.et_KEY_DOWN, modes, null, after);
        }

        public void AddHandler_RightClick(RightClickEventHandler before, RightClickEventHandler after)
        {
            AddHandler(SAPbouiCOM.BoEventTypes.et_RIGHT_CLICK, FormModes.All, before, after);
        }

        /// <summary>Removes the handler (before or after) from this component; modes are not looked at.</summary>
        public void RemoveHandler(FormModes modes, Delegate handler)
        {
            ItemEventDispatcher.Remove(HandlerFormUID, HandlerItemUID, HandlerColUID, handler);
        }

        /// <summary>Removes every handler added to this component (for a form: to the form and its items).</summary>
        public void RemoveAllHandlers()
        {
            if (HandlerFormUID != null)
                ItemEventDispatcher.RemoveAll(HandlerFormUID, HandlerItemUID, HandlerColUID);
        }
    }
}
