namespace SwissAddonFramework.UI.EventHandling.ItemEvents
{
    /// <summary>
    /// A press on an item (button, check box, option button, grid cell) of a framework form.
    /// </summary>
    public class ItemPressed
    {
        public ItemPressed(SwissAddonFramework.UI.Components.Form form, SAPbouiCOM.ItemEvent innerEvent)
        {
            Form = form;
            InnerEvent = innerEvent;
            ExecuteSAPAction = true;
        }

        public SwissAddonFramework.UI.Components.Form Form { get; private set; }
        public SAPbouiCOM.ItemEvent InnerEvent { get; private set; }
        public string ItemUID { get { return InnerEvent.ItemUID; } }
        public string ColUID { get { return InnerEvent.ColUID; } }
        public int Row { get { return InnerEvent.Row; } }
        public bool BeforeAction { get { return InnerEvent.BeforeAction; } }

        /// <summary>Set to false in a before handler to stop the client's own action.</summary>
        public bool ExecuteSAPAction { get; set; }
    }
}
