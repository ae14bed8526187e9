namespace SwissAddonFramework.UI.EventHandling.ItemEvents
{
    /// <summary>
    /// The choice of a value in a combo box (et_COMBO_SELECT).
    /// </summary>
    public class ComboSelected : ItemEvent
    {
        public ComboSelected(SwissAddonFramework.UI.Components.Form form, SAPbouiCOM.ItemEvent innerEvent) : base(form, innerEvent)
        {
        }
    }
}
