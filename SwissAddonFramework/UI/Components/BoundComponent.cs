namespace SwissAddonFramework.UI.Components
{
    /// <summary>
    /// The keys held with a key press or click on a form's component (the client's modifier flags).
    /// </summary>
    public static class BoundComponent
    {
        public enum BoundComponentModifiers
        {
            NONE = 0,
            SHIFT_KEY = 1,
            LEFT_CONTROL_KEY = 2,
            RIGHT_CONTROL_KEY = 2,
            ALT_KEY = 4
        }
    }
}
