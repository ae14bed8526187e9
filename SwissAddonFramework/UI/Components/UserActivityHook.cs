using System.Windows.Forms;

namespace SwissAddonFramework.UI.Components
{
    /// <summary>
    /// Watches the user's mouse (and keyboard) anywhere on the desktop, e.g. for dragging items on the client's
    /// forms: OnMouseActivity with ClickType (the mouse message, 513 down / 514 up). The watch is a hook into
    /// the desktop's input; with no desktop input to watch (the stand-in client draws no window) no activity
    /// is reported.
    /// </summary>
    public class UserActivityHook
    {
        public enum EClickType
        {
            MouseDown = 513,
            MouseUp = 514
        }

        public event MouseEventHandler OnMouseActivity;

        private bool mouseHook;
        private bool keyboardHook;

        public UserActivityHook(bool installMouseHook, bool installKeyboardHook)
        {
            Start(installMouseHook, installKeyboardHook);
        }

        /// <summary>The mouse message of the last activity.</summary>
        public int ClickType { get; private set; }

        public void Start(bool installMouseHook, bool installKeyboardHook)
        {
            mouseHook |= installMouseHook;
            keyboardHook |= installKeyboardHook;
        }

        public void Stop(bool uninstallMouseHook, bool uninstallKeyboardHook, bool throwExceptions)
        {
            mouseHook &= !uninstallMouseHook;
            keyboardHook &= !uninstallKeyboardHook;
        }

    }
}
