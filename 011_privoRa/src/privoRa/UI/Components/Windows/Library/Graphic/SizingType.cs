namespace privoRa.UI.Components.Windows.Library.Graphic
{
    /// <summary>
    /// How a border image fills its edge: repeated or stretched.
    /// </summary>
    public enum SizingType
    {
        Tile,
        Stretch
    }
}
