namespace SwissAddonFramework.UI.EventHandling.ItemEvents
{
    /// <summary>
    /// A press on an item (button, check box, option button, grid cell) of a framework form.
    /// </summary>
    public class ItemPressed : ItemEvent
    {
        public ItemPressed(SwissAddonFramework.UI.Components.Form form, SAPbouiCOM.ItemEvent innerEvent) : base(form, innerEvent)
        {
        }
    }
}
