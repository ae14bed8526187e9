namespace SwissAddonFramework.Messaging
{
    /// <summary>
    /// Sends keystrokes (WinForms SendKeys notation, e.g. "{TAB}", "+{TAB}") to the window with the focus, the
    /// client's window when the user works in it.
    /// </summary>
    public static class SendKeys
    {
        public static void Send(string keys)
        {
            System.Windows.Forms.SendKeys.SendWait(keys);
        }
    }
}
