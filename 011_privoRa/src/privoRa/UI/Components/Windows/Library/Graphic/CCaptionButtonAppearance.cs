using System.Drawing;

namespace privoRa.UI.Components.Windows.Library.Graphic
{
    /// <summary>
    /// The images of one title bar button in its four states.
    /// </summary>
    public class CCaptionButtonAppearance
    {
        public Image ImageNormal { get; set; }
        public Image ImageDisabled { get; set; }
        public Image ImageActive { get; set; }
        public Image ImageOver { get; set; }
    }
}
