/*
 * Builds one contextual ribbon tab for each report control type that has an entry in the color
 * map. Each tab is filled with the groups that the group builders actually produce for that type.
 * After that, it switches the ribbon's selected context to match the designer's selection. Setting
 * Designer registers the manager in the designer's tool list. UpdateTool then refreshes the tabs
 * only when the selection or the document changes. _groups maps each type to its groups, so that a
 * refresh updates only the groups belonging to types that are currently selected.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using ComponentFactory.Krypton.Ribbon;
using GarteTo.Reporting.DOM;
using System.Drawing;
using GarteTo.Reporting.Designer.RibbonUI.Localization;
using Action = GarteTo.Reporting.Windows.Forms.Action;
using GarteTo.Reporting.Designer.RibbonUI.ActionBinds;


using GarteTo.Reporting.DOM.Design;
namespace GarteTo.Reporting.Designer.RibbonUI.ContextTabs
{
    internal class ContextTabManager : IDesignerTool
    {
        private ReportDesigner _designer;
        private KryptonRibbon _ribbon;

        public ReportDesigner Designer
        {
            get { return _designer; }
            set
            {
                // Detaches from the previous designer before attaching to the new one, so the
                // manager sits in at most one tool list; assigning null only detaches.
                if (_designer != null)
                {
                    _designer.Tools.Remove(this);
                }

                _designer = value;

                if (_designer != null)
                {
                    _designer.Tools.Add(this);
                }
            }
        }

        /// <summary>
        /// Collects the uppercase ASCII letters in their original order, for example "DataBand"
        /// gives "DB" and "WinFormsControl" gives "WFC". A name with no capitals gives an empty
        /// string.
        /// </summary>
        public string GetShortCutByName(string name)
        {
            string shortcut = "";
            foreach (char c in name)
            {
                if (c <= 'Z' && c >= 'A') shortcut += c;
            }
            return shortcut;
        }

        /// <summary>
        /// Only types present here get a context and tab, and the value is that context's color;
        /// UpdateContextTabs also uses this map to ignore unmapped selected controls.
        /// </summary>
        Dictionary<Type, Color> _contextColors = new Dictionary<Type, Color>();
        /// <summary>
        /// Holds the groups built for each control type, filled by AddGroup and read by
        /// UpdateContextTabs.
        /// </summary>
        Dictionary<Type, List<GroupBase>> _groups = new Dictionary<Type, List<GroupBase>>();

        public ContextTabManager(ReportDesigner designer, KryptonRibbon ribbon, Localization.ObjectLocalizer localizer)
        {
            // The caller's default section is saved and then restored at the end of the
            // constructor, so the override applies only to the registrations made here.
            string defaultSectionName = localizer.DefaultSectionName;
            localizer.DefaultSectionName = "DesignerForm.RibbonUI";

            this.Designer = designer;
            _ribbon = ribbon;
            #region Context Colors
            _contextColors.Add(typeof(PageFooter), Color.AntiqueWhite);
            _contextColors.Add(typeof(PageHeader), Color.AliceBlue);           
            _contextColors.Add(typeof(PageOverlay), Color.Aqua);           
            _contextColors.Add(typeof(TextBox), Color.Aquamarine);
            _contextColors.Add(typeof(AdvancedText), Color.Azure);
            _contextColors.Add(typeof(RichText), Color.Bisque);
            _contextColors.Add(typeof(Picture), Color.Black);
            _contextColors.Add(typeof(Shape), Color.BlanchedAlmond);
            _contextColors.Add(typeof(ZipCode), Color.Blue);
            _contextColors.Add(typeof(BarCode), Color.BlueViolet);
            _contextColors.Add(typeof(ChartControl), Color.Brown);
            _contextColors.Add(typeof(Widget), Color.BurlyWood);
            _contextColors.Add(typeof(WinFormsControl), Color.CadetBlue);
            _contextColors.Add(typeof(DataBand), Color.Chartreuse);
            _contextColors.Add(typeof(GroupBand), Color.Chocolate);
            _contextColors.Add(typeof(BandContainer), Color.Coral);
            _contextColors.Add(typeof(SideBySide), Color.CornflowerBlue);
            _contextColors.Add(typeof(CrossBand), Color.Cornsilk);
            _contextColors.Add(typeof(Header), Color.Crimson);
            _contextColors.Add(typeof(Detail), Color.Cyan);
            _contextColors.Add(typeof(Footer), Color.DarkBlue);
            _contextColors.Add(typeof(SubReport), Color.DarkCyan);
            _contextColors.Add(typeof(Content), Color.DarkGoldenrod);
            _contextColors.Add(typeof(DOM.Olap.PivotTable), Color.DarkGray);
            _contextColors.Add(typeof(GroupHeader), Color.DarkGreen);
            _contextColors.Add(typeof(GroupFooter), Color.DarkKhaki); 
            #endregion
            // A type is skipped if it has no color entry, and a color entry whose type is not in
            // ControlTypes never produces a tab.
            foreach (Type contextType in ReportControl.ControlTypes)
            {
                Color contextcolor;
                if (_contextColors.TryGetValue(contextType, out contextcolor))
                {
                    #region Create context and tab
                    KryptonRibbonContext context = new KryptonRibbonContext();
                    _ribbon.RibbonContexts.Add(context);
                    context.ContextColor = contextcolor;
                    context.ContextName = contextType.Name;
                    localizer.Add(context, "Reporting.Controls", contextType.Name, "ContextTitle", contextType.Name, false);
                    KryptonRibbonTab tab = new KryptonRibbonTab();
                    // BandContainer gets a fixed key tip; every other type derives its key tip
                    // from the capitals in its name.
                    if (contextType == typeof(BandContainer))
                        tab.KeyTip = "BR";
                    else
                    {
                        tab.KeyTip = GetShortCutByName(contextType.Name);
                        // Key tips are forced to two characters. A single capital gets a 'T'
                        // prefix, so "Picture" becomes "TP". Longer results are cut to two, so
                        // "WFC" becomes "WF".
                        if (tab.KeyTip.Length < 2) tab.KeyTip = 'T' + tab.KeyTip;
                        else if (tab.KeyTip.Length > 2) tab.KeyTip = tab.KeyTip.Substring(0, 2);
                    }
                    _ribbon.RibbonTabs.Add(tab);
                    // Linking the tab to its context by ContextName makes the tab visible only
                    // while SelectedContext includes that context.
                    tab.ContextName = context.ContextName;
                    localizer.Add(tab, "MainContextTab", "Text", "Format");
                    #endregion

                    // Each builder receives the control type, and its Group is null when it has
                    // nothing for that type. Such a builder is neither recorded nor added. The
                    // order of these blocks sets the order of groups on the tab.
                    GroupRender gr = new GroupRender(_designer, contextType);
                    gr.Localizer = localizer;
                    KryptonRibbonGroup group = gr.Group;
                    if (group != null)
                    {
                        AddGroup(contextType, gr);
                        tab.Groups.Add(group);
                    }

                    GroupTextFormat gtf = new GroupTextFormat(_designer, contextType);
                    gtf.Localizer = localizer;
                    group = gtf.Group;
                    if (group != null)
                    {
                        AddGroup(contextType, gtf);
                        tab.Groups.Add(group);
                    }

                    GroupDataSettings gds = new GroupDataSettings(_designer, contextType);
                    gds.Localizer = localizer;
                    group = gds.Group;
                    if (group != null)
                    {
                        AddGroup(contextType, gds);
                        tab.Groups.Add(group);
                    }

                    GroupColumns gc = new GroupColumns(_designer, contextType);
                    gc.Localizer = localizer;
                    group = gc.Group;
                    if (group != null)
                    {
                        AddGroup(contextType, gc);
                        tab.Groups.Add(group);
                    }

                    GroupContetSettings gcs = new GroupContetSettings(_designer, contextType);
                    gcs.Localizer = localizer;
                    group = gcs.Group;
                    if (group != null)
                    {
                        AddGroup(contextType, gcs);
                        tab.Groups.Add(group);
                    }

                    GroupSubReportSettings sgs = new GroupSubReportSettings(_designer, contextType);
                    sgs.Localizer = localizer;
                    group = sgs.Group;
                    if (group != null)
                    {
                        AddGroup(contextType, sgs);
                        tab.Groups.Add(group);
                    }

                    GroupFont gf = new GroupFont(_designer, contextType);
                    gf.Localizer = localizer;
                    group = gf.Group;
                    if (group != null)
                    {
                        AddGroup(contextType, gf);
                        tab.Groups.Add(group);
                    }

                    GroupAlignment ga = new GroupAlignment(_designer, contextType);
                    ga.Localizer = localizer;
                    group = ga.Group;
                    if (group != null)
                    {
                        AddGroup(contextType, ga);
                        tab.Groups.Add(group);
                    }

                    GroupPictureSettings gps = new GroupPictureSettings(_designer, contextType);
                    gps.Localizer = localizer;
                    group = gps.Group;
                    if (group != null)
                    {
                        AddGroup(contextType, gps);
                        tab.Groups.Add(group);
                    }
                    GroupBarCodeSettings gbcs = new GroupBarCodeSettings(_designer, contextType);
                    gbcs.Localizer = localizer;
                    group = gbcs.Group;
                    if (group != null)
                    {
                        AddGroup(contextType, gbcs);
                        tab.Groups.Add(group);
                    }
                    GroupAppearance ga2 = new  GroupAppearance(_designer, contextType);
                    ga2.Localizer = localizer;
                    group = ga2.Group;
                    if (group != null)
                    {
                        AddGroup(contextType, ga2);
                        tab.Groups.Add(group);
                    }
                    GroupStyles gs = new GroupStyles(_designer, contextType);
                    gs.Localizer = localizer;
                    group = gs.Group;
                    if (group != null)
                    {
                        AddGroup(contextType, gs);
                        tab.Groups.Add(group);
                    }
                }
            }
            localizer.DefaultSectionName = defaultSectionName;
        }

        private void AddGroup(Type type, GroupBase group)
        {
            List<GroupBase> list = null;
            // The list for a type is created on the first AddGroup call for that type.
            if (!_groups.TryGetValue(type, out list))
            {
                list = new List<GroupBase>();
                _groups.Add(type, list);
            }

            list.Add(group);
        }

        private void UpdateContextTabs()
        {
            // Without a document or a selection, the contextual tabs are hidden by clearing
            // SelectedContext.
            if (this.Designer != null && this.Designer.Document != null && this.Designer.Selection.Selection.Count > 0)
            {
                Hashtable hash = new Hashtable();
                foreach (ReportControl rc in _designer.Selection.Selection)
                {
                    Type type = rc.GetType();
                    // The match is on the exact runtime type, and the hashtable makes sure each
                    // type's groups are updated only once, even when several controls of that type
                    // are selected.
                    if (_contextColors.ContainsKey(type) && !hash.ContainsKey(type))
                    {
                        hash.Add(type, type);
                        List<GroupBase> groups;
                        if (_groups.TryGetValue(type, out groups))
                        {
                            foreach (GroupBase group in groups)
                            {
                                group.Update();
                            }
                        }

                    }
                }
          
                // The selected context is the comma-joined list of distinct mapped type names. For
                // example, two TextBoxes and a Picture give "TextBox,Picture" in hashtable key
                // order. If only unmapped controls are selected, the result is "".
                StringBuilder text = new StringBuilder();
                foreach (Type type in hash.Keys)
                {
                    text.Append(type.Name);
                    text.Append(",");
                }
                // Removes the trailing comma left by the loop.
                if (text.Length > 0)
                    text.Remove(text.Length - 1, 1);
                _ribbon.SelectedContext = text.ToString();
            }
            else
            {
                _ribbon.SelectedContext = "";
            }
        }

        #region IDesignerTool Members

        public void UpdateTool(DesignerToolArgs arg)
        {
            // Other kinds of designer updates do not rebuild the contextual tabs.
            if (arg.SelectionChange || arg.DocumentChanged) UpdateContextTabs();
        }

        public void SetStatusText(string text)
        {
            // Status text is not shown by this tool.
            return;
        }

        #endregion
    }
}
