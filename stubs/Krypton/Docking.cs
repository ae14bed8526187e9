// Stand-in for ComponentFactory.Krypton.Docking (Krypton docking manager), written over plain
// WinForms: pages added to a dockspace show in a tab control docked to that edge of the managed
// control; an auto-hidden group is a tab control on its edge kept narrow until a page slides out.
// The layout saved and loaded is the list of pages with their place and visibility (XML).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using ComponentFactory.Krypton.Navigator;
using ComponentFactory.Krypton.Workspace;

namespace ComponentFactory.Krypton.Docking
{
    public enum DockingEdge { Top, Bottom, Left, Right }

    public enum DockingLocation { None, Docked, Floating, AutoHidden, Workspace, Navigator }

    public class DockingManagerStrings
    {
        public string TextAutoHide { get; set; }

        public string TextClose { get; set; }

        public string TextDock { get; set; }

        public string TextFloat { get; set; }

        public string TextTabbedDocument { get; set; }
    }

    public class KryptonDockableWorkspace : Control, ISupportInitialize
    {
        private readonly KryptonWorkspaceSequence root = new KryptonWorkspaceSequence();

        public bool AutoHiddenHost { get; set; }

        public CompactFlags CompactFlags { get; set; }

        public bool ShowMaximizeButton { get; set; }

        public KryptonWorkspaceSequence Root
        {
            get { return root; }
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    public class KryptonDockingWorkspace
    {
        internal readonly KryptonDockableWorkspace Workspace;

        internal KryptonDockingWorkspace(KryptonDockableWorkspace workspace)
        {
            Workspace = workspace;
        }
    }

    /// <summary>Pages shown as tabs on one edge of the managed control.</summary>
    public class KryptonDockingDockspace
    {
        internal readonly TabControl Tabs = new TabControl();

        internal readonly List<KryptonPage> Pages = new List<KryptonPage>();

        internal readonly DockingEdge Edge;

        internal KryptonDockingDockspace(DockingEdge edge, KryptonPage[] pages)
        {
            Edge = edge;
            Tabs.Dock = edge == DockingEdge.Left ? DockStyle.Left : edge == DockingEdge.Right ? DockStyle.Right : edge == DockingEdge.Top ? DockStyle.Top : DockStyle.Bottom;
            Tabs.Size = new Size(250, 200);
            foreach (KryptonPage page in pages)
            {
                TabPage tab = new TabPage(page.Text);
                page.Dock = DockStyle.Fill;
                tab.Controls.Add(page);
                Tabs.TabPages.Add(tab);
                Pages.Add(page);
            }
        }

        internal KryptonPage Find(string uniqueName)
        {
            return Pages.Find(p => p.UniqueName == uniqueName);
        }

        public void SelectPage(string uniqueName)
        {
            KryptonPage page = Find(uniqueName);
            if (page != null)
                Tabs.SelectedTab = (TabPage)page.Parent;
        }
    }

    public class KryptonDockingFloatspace : KryptonDockingDockspace
    {
        internal KryptonDockingFloatspace(KryptonPage[] pages)
            : base(DockingEdge.Right, pages)
        {
        }
    }

    public class KryptonDockingAutoHiddenGroup : KryptonDockingDockspace
    {
        internal KryptonDockingAutoHiddenGroup(DockingEdge edge, KryptonPage[] pages)
            : base(edge, pages)
        {
            Tabs.Size = new Size(24, 24);
        }

        public Control AutoHiddenGroupControl
        {
            get { return Tabs; }
        }
    }

    public class KryptonDockingEdgeAutoHidden
    {
        private KryptonAutoHiddenSlidePanel _slidePanel = new KryptonAutoHiddenSlidePanel();
    }

    /// <summary>Slides an auto-hidden page out: its group grows to the page's slide size and shows it.</summary>
    public class KryptonAutoHiddenSlidePanel : Panel
    {
        public void SlideOut(KryptonPage page, Control group, bool select)
        {
            TabControl tabs = group as TabControl;
            if (tabs == null)
                return;
            tabs.Size = page.AutoHiddenSlideSize;
            if (select && page.Parent is TabPage)
                tabs.SelectedTab = (TabPage)page.Parent;
        }
    }

    public class KryptonDockingManager : Component
    {
        private readonly DockingManagerStrings strings = new DockingManagerStrings();

        private readonly List<KryptonDockingDockspace> spaces = new List<KryptonDockingDockspace>();

        private Control managed;

        public DockingManagerStrings Strings
        {
            get { return strings; }
        }

        public KryptonDockingWorkspace ManageWorkspace(KryptonDockableWorkspace workspace)
        {
            return new KryptonDockingWorkspace(workspace);
        }

        public void ManageControl(Control control, KryptonDockingWorkspace workspace)
        {
            managed = control;
        }

        public void ManageFloating(Form form)
        {
        }

        public void RemoveAllPages(bool disposePage)
        {
            foreach (KryptonDockingDockspace space in spaces)
            {
                if (managed != null)
                    managed.Controls.Remove(space.Tabs);
                foreach (KryptonPage page in space.Pages)
                {
                    if (page.Parent != null)
                        page.Parent.Controls.Remove(page);
                    if (disposePage)
                        page.Dispose();
                }
            }
            spaces.Clear();
        }

        private T Add<T>(T space) where T : KryptonDockingDockspace
        {
            spaces.Add(space);
            if (managed != null)
            {
                managed.Controls.Add(space.Tabs);
                space.Tabs.BringToFront();
            }
            return space;
        }

        public KryptonDockingDockspace AddDockspace(string path, DockingEdge edge, KryptonPage[] pages)
        {
            return Add(new KryptonDockingDockspace(edge, pages));
        }

        public KryptonDockingAutoHiddenGroup AddAutoHiddenGroup(string path, DockingEdge edge, KryptonPage[] pages)
        {
            return Add(new KryptonDockingAutoHiddenGroup(edge, pages));
        }

        public object FindPageElement(string uniqueName)
        {
            return spaces.Find(s => s.Find(uniqueName) != null);
        }

        public DockingLocation FindPageLocation(string uniqueName)
        {
            object element = FindPageElement(uniqueName);
            if (element is KryptonDockingAutoHiddenGroup)
                return DockingLocation.AutoHidden;
            if (element is KryptonDockingFloatspace)
                return DockingLocation.Floating;
            return element == null ? DockingLocation.None : DockingLocation.Docked;
        }

        public KryptonDockingEdgeAutoHidden FindDockingEdgeAutoHidden(string uniqueName)
        {
            return FindPageElement(uniqueName) is KryptonDockingAutoHiddenGroup ? new KryptonDockingEdgeAutoHidden() : null;
        }

        public bool IsPageShowing(KryptonPage page)
        {
            KryptonDockingDockspace space = FindPageElement(page.UniqueName) as KryptonDockingDockspace;
            return space != null && space.Tabs.Visible && page.Visible;
        }

        public void ShowPage(KryptonPage page)
        {
            KryptonDockingDockspace space = FindPageElement(page.UniqueName) as KryptonDockingDockspace;
            if (space == null)
                return;
            page.Visible = true;
            space.Tabs.Visible = true;
        }

        public byte[] SaveConfigToArray(Encoding encoding)
        {
            StringBuilder xml = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(xml))
            {
                writer.WriteStartElement("KD");
                foreach (KryptonDockingDockspace space in spaces)
                    foreach (KryptonPage page in space.Pages)
                    {
                        writer.WriteStartElement("KP");
                        writer.WriteAttributeString("UN", page.UniqueName);
                        writer.WriteAttributeString("V", (space.Tabs.Visible && page.Visible).ToString());
                        writer.WriteAttributeString("W", space.Tabs.Width.ToString());
                        writer.WriteAttributeString("H", space.Tabs.Height.ToString());
                        writer.WriteEndElement();
                    }
                writer.WriteEndElement();
            }
            return encoding.GetBytes(xml.ToString());
        }

        public void LoadConfigFromArray(byte[] buffer)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(Encoding.Unicode.GetString(buffer).TrimStart('\uFEFF'));
            foreach (XmlElement element in doc.DocumentElement.ChildNodes)
            {
                KryptonDockingDockspace space = FindPageElement(element.GetAttribute("UN")) as KryptonDockingDockspace;
                if (space == null)
                    continue;
                space.Find(element.GetAttribute("UN")).Visible = bool.Parse(element.GetAttribute("V"));
                space.Tabs.Size = new Size(int.Parse(element.GetAttribute("W")), int.Parse(element.GetAttribute("H")));
            }
        }
    }
}
