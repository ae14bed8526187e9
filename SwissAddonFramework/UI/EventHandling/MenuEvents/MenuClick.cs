namespace SwissAddonFramework.UI.EventHandling.MenuEvents
{
    /// <summary>A click on a menu entry. ExecuteSAPAction=false keeps the client from its own action.</summary>
    public class MenuClick
    {
        public MenuClick(string uniqueId, bool innerEvent)
        {
            UniqueId = uniqueId;
            InnerEvent = innerEvent;
            ExecuteSAPAction = true;
        }

        public string UniqueId { get; private set; }
        public bool InnerEvent { get; private set; }
        public bool ExecuteSAPAction { get; set; }
    }
}
