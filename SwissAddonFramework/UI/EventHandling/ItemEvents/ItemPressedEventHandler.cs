namespace SwissAddonFramework.UI.EventHandling.ItemEvents
{
    public delegate void ItemPressedEventHandler(ItemPressed e);
}
