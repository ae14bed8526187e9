using System.Drawing;
using System.Windows.Forms;

namespace privoRa.UI.Components.Windows.Library.Graphic
{
    /// <summary>
    /// The look of a custom form border: edge and corner images, title bar buttons and title.
    /// </summary>
    public class CCustomBorderAppearance
    {
        public CCustomBorderAppearance()
        {
            CloseButton = new CCaptionButtonAppearance();
            MaximizeButton = new CCaptionButtonAppearance();
            MinimizeButton = new CCaptionButtonAppearance();
            RestoreButton = new CCaptionButtonAppearance();
            IconButton = new CCaptionButtonAppearance();
        }

        public Image BorderTop { get; set; }
        public Image BorderTopLeft { get; set; }
        public Image BorderTopRight { get; set; }
        public Image BorderRight { get; set; }
        public Image BorderLeft { get; set; }
        public Image BorderBottom { get; set; }
        public Image BorderBottomLeft { get; set; }
        public Image BorderBottomRight { get; set; }
        public Padding BorderSize { get; set; }
        public SizingType BorderTopSizing { get; set; }
        public SizingType BorderBottomSizing { get; set; }
        public SizingType BorderLeftSizing { get; set; }
        public SizingType BorderRightSizing { get; set; }
        public CCaptionButtonAppearance CloseButton { get; private set; }
        public CCaptionButtonAppearance MaximizeButton { get; private set; }
        public CCaptionButtonAppearance MinimizeButton { get; private set; }
        public CCaptionButtonAppearance RestoreButton { get; private set; }
        public CCaptionButtonAppearance IconButton { get; private set; }
        public Size ButtonSize { get; set; }
        public int ButtonPadding { get; set; }
        public int ButtonSpacing { get; set; }
        public Color TitleColor { get; set; }
        public Font TitleFont { get; set; }
        public int TitleBarSize { get; set; }
    }
}
