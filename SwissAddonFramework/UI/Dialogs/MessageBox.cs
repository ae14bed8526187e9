namespace SwissAddonFramework.UI.Dialogs
{
    /// <summary>The client's message box; returns the button the user chose.</summary>
    public static class MessageBox
    {
        public enum Buttons
        {
            Button1 = 1,
            Button2 = 2,
            Button3 = 3
        }

        public static Buttons Show(string text, string button1)
        {
            return Show(text, button1, "", "", Buttons.Button1);
        }

        public static Buttons Show(string text, string button1, string button2)
        {
            return Show(text, button1, button2, "", Buttons.Button1);
        }

        public static Buttons Show(string text, string button1, string button2, Buttons defaultButton)
        {
            return Show(text, button1, button2, "", defaultButton);
        }

        public static Buttons Show(string text, string button1, string button2, string button3, Buttons defaultButton)
        {
            return (Buttons)B1Connector.GetB1Connector().Application.MessageBox(text, (int)defaultButton, button1, button2, button3);
        }
    }
}
