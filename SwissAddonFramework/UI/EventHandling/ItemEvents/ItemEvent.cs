namespace SwissAddonFramework.UI.EventHandling.ItemEvents
{
    /// <summary>
    /// An item event of the client on a framework form, as the handlers added with AddHandler_* get it;
    /// the event classes (Click, Validate, ...) are its kinds.
    /// </summary>
    public class ItemEvent
    {
        public ItemEvent(SwissAddonFramework.UI.Components.Form form, SAPbouiCOM.ItemEvent innerEvent)
        {
            Form = form;
            SapEvent = innerEvent;
            ExecuteSAPAction = true;
        }

        public SwissAddonFramework.UI.Components.Form Form { get; private set; }
        /// <summary>The client's event object.</summary>
        internal SAPbouiCOM.ItemEvent SapEvent { get; private set; }

        /// <summary>Whether the client raised the event within another event (not for the user's own action).</summary>
        public bool InnerEvent { get { return SapEvent.InnerEvent; } }

        /// <summary>The component the handler was added to (null for a form).</summary>
        public SwissAddonFramework.UI.Components.Item EventSource { get; internal set; }

        public string FormUID { get { return SapEvent.FormUID; } }
        public string FormTypeEx { get { return SapEvent.FormTypeEx; } }
        public string ItemUID { get { return SapEvent.ItemUID; } }
        public string UniqueId { get { return SapEvent.ItemUID; } }
        public string ColUID { get { return SapEvent.ColUID; } }
        public int Row { get { return SapEvent.Row; } }
        public bool BeforeAction { get { return SapEvent.BeforeAction; } }
        public bool ActionSuccess { get { return SapEvent.ActionSuccess; } }
        public bool ItemChanged { get { return SapEvent.ItemChanged; } }
        /// <summary>Of a combo box choice: the index of the chosen valid value.</summary>
        public int PopUpIndicator { get { return SapEvent.PopUpIndicator; } }
        public int CharPressed { get { return SapEvent.CharPressed; } }
        public SwissAddonFramework.UI.Components.BoundComponent.BoundComponentModifiers Modifiers { get { return (SwissAddonFramework.UI.Components.BoundComponent.BoundComponentModifiers)SapEvent.Modifiers; } }

        /// <summary>Set to false in a before handler to stop the client's own action.</summary>
        public bool ExecuteSAPAction { get; set; }
    }
}
