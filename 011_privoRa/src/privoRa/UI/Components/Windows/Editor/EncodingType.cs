namespace SwissAddonFramework.UI.Components.Windows
{
    /// <summary>The text encodings of an HTML editor's document.</summary>
    public enum EncodingType
    {
        UTF8,
        Unicode
    }
}
