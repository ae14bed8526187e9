namespace SwissAddonFramework.UI.Components.Windows
{
    /// <summary>
    /// The HTML editor in the client's look, for the framework's .NET forms.
    /// </summary>
    public class SAPHtmlEditor : LayoutHelper.ControlsLayoutHelper.HtmlEditor
    {
        public SAPHtmlEditor()
        {
            BackColor = System.Drawing.SystemColors.Control;
        }
    }
}
