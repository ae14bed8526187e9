// Stand-in for ComponentFactory.Krypton.Navigator (Krypton navigator and pages), written over plain
// WinForms: a page is a panel with its titles and flags; the navigator shows its pages in a tab
// control and raises SelectedPageChanged and its mouse events from it.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;

namespace ComponentFactory.Krypton.Navigator
{
    [Flags]
    public enum KryptonPageFlags
    {
        None = 0,
        DockingAllowAutoHidden = 2,
        DockingAllowDocked = 4,
        DockingAllowFloating = 8,
        DockingAllowWorkspace = 16,
        DockingAllowClose = 32
    }

    public enum NavigatorMode { BarTabGroup, BarTabOnly }

    public enum MapKryptonPageImage { None, Small }

    public enum CloseButtonAction { None, RemovePage }

    public enum ButtonDisplayLogic { None, Context, ContextNextPrevious }

    public enum ButtonDisplay { Logic, Hide, ShowDisabled, ShowEnabled }

    public class PageReorderEventArgs : CancelEventArgs
    {
    }

    public class KryptonPage : Panel, ISupportInitialize
    {
        public KryptonPage()
        {
            UniqueName = Guid.NewGuid().ToString("N");
            Flags = -1;
        }

        public KryptonPage(string text)
            : this()
        {
            Text = text;
        }

        public string UniqueName { get; set; }

        public string TextTitle { get; set; }

        public string TextDescription { get; set; }

        public string ToolTipTitle { get; set; }

        public Image ImageSmall { get; set; }

        public Size AutoHiddenSlideSize { get; set; } = new Size(200, 200);

        public bool LastVisibleSet { get; set; }

        public int Flags { get; set; }

        public void ClearFlags(KryptonPageFlags flags)
        {
            Flags &= ~(int)flags;
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    public class NavigatorBar
    {
        public MapKryptonPageImage BarMapImage { get; set; }

        public VisualOrientation BarOrientation { get; set; }

        public Size ItemMinimumSize { get; set; }

        public ButtonOrientation ItemOrientation { get; set; }

        public TabBorderStyle TabBorderStyle { get; set; }
    }

    public class NavigatorButton
    {
        public ButtonDisplayLogic ButtonDisplayLogic { get; set; }

        public CloseButtonAction CloseButtonAction { get; set; }

        public ButtonDisplay CloseButtonDisplay { get; set; }

        public Keys CloseButtonShortcut { get; set; }
    }

    public class KryptonNavigator : Control, ISupportInitialize
    {
        private readonly TabControl tabs = new TabControl();

        private readonly KryptonCollection<KryptonPage> pages = new KryptonCollection<KryptonPage>();

        private readonly NavigatorBar bar = new NavigatorBar();

        private readonly NavigatorButton button = new NavigatorButton();

        private bool rebuilding;

        public KryptonNavigator()
        {
            tabs.Dock = DockStyle.Fill;
            Controls.Add(tabs);
            pages.Changed += delegate { Rebuild(); };
            tabs.SelectedIndexChanged += delegate
            {
                if (!rebuilding && SelectedPageChanged != null)
                    SelectedPageChanged(this, EventArgs.Empty);
            };
            tabs.MouseDown += delegate(object sender, MouseEventArgs e) { OnMouseDown(e); };
            tabs.MouseUp += delegate(object sender, MouseEventArgs e) { OnMouseUp(e); };
        }

        public NavigatorBar Bar
        {
            get { return bar; }
        }

        public NavigatorButton Button
        {
            get { return button; }
        }

        public NavigatorMode NavigatorMode { get; set; }

        public KryptonCollection<KryptonPage> Pages
        {
            get { return pages; }
        }

        public int SelectedIndex
        {
            get { return tabs.SelectedIndex; }
            set
            {
                if (value >= 0 && value < tabs.TabCount)
                    tabs.SelectedIndex = value;
            }
        }

        public event EventHandler SelectedPageChanged;

        public event EventHandler<PageReorderEventArgs> BeforePageReorder;

        private void Rebuild()
        {
            rebuilding = true;
            int selected = tabs.SelectedIndex;
            tabs.TabPages.Clear();
            tabs.Alignment = bar.BarOrientation == VisualOrientation.Bottom ? TabAlignment.Bottom : TabAlignment.Top;
            foreach (KryptonPage page in pages)
            {
                TabPage tab = new TabPage(page.Text);
                page.Dock = DockStyle.Fill;
                tab.Controls.Add(page);
                tabs.TabPages.Add(tab);
            }
            rebuilding = false;
            if (selected >= 0 && selected < tabs.TabCount)
                tabs.SelectedIndex = selected;
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
            Rebuild();
        }
    }
}
