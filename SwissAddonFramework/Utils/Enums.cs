namespace SwissAddonFramework.Utils
{
    /// <summary>Enumerations shared by the add-ons.</summary>
    public static class Enums
    {
        /// <summary>Character codes of the keys the client reports in its key-down event (CharPressed).</summary>
        public enum sapKeyCode
        {
            KeyEnter = 13,
            KeyEscape = 27
        }
    }
}
