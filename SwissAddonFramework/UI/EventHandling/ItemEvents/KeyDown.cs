namespace SwissAddonFramework.UI.EventHandling.ItemEvents
{
    /// <summary>
    /// A key pressed in an item (et_KEY_DOWN); CharPressed and Modifiers tell which.
    /// </summary>
    public class KeyDown : ItemEvent
    {
        public KeyDown(SwissAddonFramework.UI.Components.Form form, SAPbouiCOM.ItemEvent innerEvent) : base(form, innerEvent)
        {
        }
    }
}
