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
            InnerEvent = innerEvent;
            ExecuteSAPAction = true;
        }

        public SwissAddonFramework.UI.Components.Form Form { get; private set; }
        public SAPbouiCOM.ItemEvent InnerEvent { get; private set; }

        /// <summary>The component the handler was added to (null for a form).</summary>
        public SwissAddonFramework.UI.Components.Item EventSource { get; internal set; }

        public string FormUID { get { return InnerEvent.FormUID; } }
        public string FormTypeEx { get { return InnerEvent.FormTypeEx; } }
        public string ItemUID { get { return InnerEvent.ItemUID; } }
        public string ColUID { get { return InnerEvent.ColUID; } }
        public int Row { get { return InnerEvent.Row; } }
        public bool BeforeAction { get { return InnerEvent.BeforeAction; } }
        public bool ActionSuccess { get { return InnerEvent.ActionSuccess; } }
        public bool ItemChanged { get { return InnerEvent.ItemChanged; } }
        public bool PopUpIndicator { get { return InnerEvent.PopUpIndicator; } }
        public int CharPressed { get { return InnerEvent.CharPressed; } }
        public int Modifiers { get { return InnerEvent.Modifiers; } }

        /// <summary>Set to false in a before handler to stop the client's own action.</summary>
        public bool ExecuteSAPAction { get; set; }
    }
}
