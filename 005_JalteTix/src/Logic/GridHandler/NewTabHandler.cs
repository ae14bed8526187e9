/*
 * Adds extra folder tabs, each holding a GHGrid, to forms whose type is listed by an active config
 * with OpenBy NewTab, and keeps those grids in step with the form's data. Initialize groups the
 * configs by form type in configList and registers FormLoaded for each type. FormLoaded records
 * the form, subscribes to its close and data-load events, and calls CreateTabs. gridList maps each
 * open form UID to its grids. A grid is refreshed only when its pane level equals the form's
 * current PaneLevel, either after a folder click or a data-load event, through a ParameterResolver
 * whose callback runs the query.
 */
using SwissAddonFramework.UI.EventHandling.ItemEvents;
using SwissAddonFramework.UI.Components;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using SwissAddonFramework;
using SwissAddonFramework.Utils;

namespace JalteTix.Logic.GridHandler
{
    internal class NewTabHandler
    {
        public const string FindMenuUID = "1281";
        private static NewTabHandler instance;
        public static NewTabHandler Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new NewTabHandler();
                }
                return instance;
            }
        }

        /// <summary>
        /// Maps a form type to the configs shown on it; one config can appear under several types.
        /// </summary>
        private Dictionary<String, List<GridConfig>> configList = new Dictionary<string, List<GridConfig>>();
        /// <summary>
        /// UIDs of loaded forms that received tabs; the form's close handler removes its entry.
        /// </summary>
        private List<String> formUIDList = new List<string>();
        /// <summary>
        /// Distinct form types, used only to register load handlers in Initialize.
        /// </summary>
        private List<String> formTypeList = new List<string>();
        /// <summary>
        /// Maps a form UID to its grids in creation order, which matches pane levels 901 upward.
        /// </summary>
        private Dictionary<String, List<GHGrid>> gridList = new Dictionary<string, List<GHGrid>>();

        /// <summary>
        /// Subscribes to FindMenuUID once, when Instance is first used, so the subscription lasts
        /// as long as the singleton.
        /// </summary>
        private NewTabHandler() {
            MenuItem find = MenuItem.GetFromUID(FindMenuUID);
            find.AddHandler_Click(null, Find_MenuClicked);
        }
        
        public void Initialize(List<GridConfig> configs)
        {

            // All state is rebuilt from the new configs, including the gridList entries of forms
            // that are already open.
            configList.Clear();
            formUIDList.Clear();
            formTypeList.Clear();
            gridList.Clear();

            foreach (GridConfig config in configs)
            {
                if (config.OpenBy == GridConfig.OpenByType.NewTab && config.Active)
                {
                    // There could be multiple FormTypes in the list
                    List<String> splitFormTypes = SplitFormTypes(config.ParentForm);
                    foreach(String formType in splitFormTypes)
                    {

                        if (!configList.ContainsKey(formType))
                        {
                            configList.Add(formType, new List<GridConfig>());
                        }
                        configList[formType].Add(config);

                        if (!formTypeList.Contains(formType))
                        {
                            formTypeList.Add(formType);
                        }
                    } 
                }
            }

            foreach (String formType in formTypeList)
            {
                // Each type gets RemoveHandler before AddHandler_Load, so a type listed again on a
                // later Initialize is unsubscribed before it is subscribed anew.
                Form.RemoveHandler(formType, SwissAddonFramework.UI.Components.ModeComponent.FormModes.All, new SwissAddonFramework.UI.EventHandling.ItemEvents.FormLoadEventHandler(FormLoaded));
                Form.AddHandler_Load(formType, SwissAddonFramework.UI.Components.ModeComponent.FormModes.All, (SwissAddonFramework.UI.EventHandling.ItemEvents.FormLoadEventHandler)FormLoaded);
            }
        }

        /// <summary>
        /// Clears every grid of the active form instead of re-querying it; forms without tabs are
        /// ignored.
        /// </summary>
        private void Find_MenuClicked(SwissAddonFramework.UI.EventHandling.MenuEvents.MenuClick menuClick)
        {
            try
            {
                Form frm = Form.GetActiveForm();
                if (frm != null)
                {
                    if (gridList.ContainsKey(frm.UniqueID))
                    {
                        List<GHGrid> grids = gridList[frm.UniqueID];
                        if (grids != null)
                        {
                            foreach (GHGrid grid in grids)
                            {
                                grid.Clear();
                            }
                        }

                    }
                }
            }
            catch(Exception exc)
            {
                JalteTix.ModuleUtils.Log(exc);
            }
        }

        private void FormLoaded(SwissAddonFramework.UI.EventHandling.ItemEvents.FormLoad loadEvent)
        {
            try
            {

                if (!configList.ContainsKey(loadEvent.FormTypeEx))
                {
                    return;
                }
                Form form = loadEvent.Form;
                // gridList.Add below throws if this UID is still present, so the close handler
                // that removes it is what allows the key to be added again.
                form.AddHandler_Close(SwissAddonFramework.UI.Components.ModeComponent.FormModes.All, null, (SwissAddonFramework.UI.EventHandling.ItemEvents.FormCloseEventHandler)((SwissAddonFramework.UI.EventHandling.ItemEvents.FormClose closeEvent) =>
               {
                   formUIDList.Remove(closeEvent.FormUID);
                   gridList.Remove(closeEvent.FormUID);
               }));
                formUIDList.Add(loadEvent.FormUID);
                gridList.Add(loadEvent.FormUID, new List<GHGrid>());
                // Data-load events drive RefreshGrid, which re-queries only the grid on the
                // current pane.
                loadEvent.Form.AddHandler_FormData(SwissAddonFramework.UI.Components.Form.FormDataType.Load, null, OnFormDataEvent);
                CreateTabs(loadEvent.Form);
               
            }
            catch (Exception exc)
            {
                JalteTix.ModuleUtils.Log(exc);
                SwissAddonFramework.Messaging.StatusBar.WriteError(ModuleUtils.Translate("Failed to create grid"));
            }
        }

        private Folder GetReferenceFolder(Form form)
        {
            // For this form type the reference folder is a fixed item UID rather than the result
            // of a search.
            if (form.Type == "134")
            {
                return Folder.GetFromUID(form, "9");
            }

            Folder refFolder = null;
            // Otherwise the form is read as XML, and among items of type 99 the visible, enabled
            // one with the greatest left position whose UID does not start with COR_ is picked.
            // Example: enabled visible items at left 10 and 120 plus a COR_ item at 200 select the
            // one at 120. The comparison is strict, so an item at left 0 never qualifies, and the
            // method returns null when nothing matches.
            XmlDocument frmDoc = new XmlDocument();
            frmDoc.LoadXml(form.GetAsXML());
            int maxLeft = 0;
            String maxLeftUID = String.Empty;

            XmlNodeList nodeList = frmDoc.SelectNodes(@"/Application/forms/action/form/items/action/item[@type=""99""]");
            if (nodeList != null)
            {
                foreach( XmlNode node in nodeList)
                {
                    bool visible = node.Attributes["visible"].InnerText == "1";
                    bool enabled = node.Attributes["enabled"].InnerText == "1";
                    int left = Convert.ToInt32(node.Attributes["left"].InnerText);
                    String uid = node.Attributes["uid"].InnerText;

                    if (visible)
                    {
                        if (enabled && left > maxLeft && !uid.StartsWith("COR_"))
                        {
                            maxLeftUID = node.Attributes["uid"].InnerText;
                            maxLeft = left;
                        }
                    }


                }
            }
            if (!String.IsNullOrEmpty(maxLeftUID))
            {
                refFolder = Folder.GetFromUID(form, maxLeftUID);
            }
            return refFolder;
        }

        private void RefreshGrid(Form form)
        {
            // Only the grid whose FromPane equals the form's PaneLevel is touched, so grids on
            // other tabs are not queried.
            foreach (GHGrid grid in gridList[form.UniqueID])
            {
                if (grid.Grid.FromPane == form.PaneLevel)
                {
                    try
                    {
                        // Parameters are reset before each refresh. In Add and Find modes the grid
                        // is only cleared; otherwise a resolver runs without the parameter form,
                        // and Resolver_ParametersResolved executes the query.
                        grid.Config.ResetParameters();
                        if (form.Mode != SwissAddonFramework.UI.Components.ModeComponent.FormModes.Add
                            && form.Mode != SwissAddonFramework.UI.Components.ModeComponent.FormModes.Find)
                        {
                            ParameterResolver resolver = new ParameterResolver(grid.Config, form);
                            resolver.ParametersResolved += Resolver_ParametersResolved;
                            resolver.ResolveParameters(false, false);
                        }
                        else
                        {
                            grid.Clear();
                        }
                    }
                    catch (Exception exc)
                    {
                        JalteTix.ModuleUtils.Log(exc);
                        SwissAddonFramework.Messaging.StatusBar.WriteError(ModuleUtils.Translate("Failed to resolve parameters"));
                    }
                    
                }
            }
        }

        private void CreateTabs(Form form)
        {
            // configList is keyed by form.Type, and the order of the configs here sets each tab's
            // pane level.
            List<GridConfig> configs = configList[form.Type];
            Folder refFolder = GetReferenceFolder(form);
            int paneCnt = 0;
            Item tab = null;
            // Which item supplies the grid's position and size depends on the form type; any type
            // not listed uses item 38.
            if (form.Type == "60150")
            {
                tab = Item.GetFromUID(form, "96");
            }
            else if (form.Type == "134")
            {
                tab = Item.GetFromUID(form, "21");
            }
            else if (form.Type == "60110")
            {
                tab = Item.GetFromUID(form, "159");
            }
            else if (form.Type == "60126")
            {
                tab = Item.GetFromUID(form, "89");
            }
            else if (form.Type == "150")
            {
                tab = Item.GetFromUID(form, "79");
            }
            else if (form.Type == "62")
            {
                tab = Item.GetFromUID(form, "100");
            }
            else if (form.Type == "651")
            {
                tab = Item.GetFromUID(form, "25");
            }
            else if (form.Type == "65211")
            {
                tab = Item.GetFromUID(form, "37");
            }
            else
            {
                tab = Item.GetFromUID(form, "38");
            }


            foreach (GridConfig config in configs)
            {
                // Pane levels start at 901 and rise by one per config, so a third config gets 903
                // and the grid UID COR_G_903.
                int paneLevel = 901 + paneCnt;
                Folder folder = Folder.CreateNew(UniqueStringGenerator.Next());
                form.AddItem(folder);
                form.Update();
                // The new folder copies refFolder's top, width, left and height and is grouped
                // with it, so it joins that folder's group.
                int origTop = refFolder.Top;
                folder.Top = refFolder.Top;
                folder.Width = refFolder.Width;
                folder.Left = refFolder.Left;
                folder.Height = refFolder.Height;
                folder.AffectsFormMode = false;
                folder.Value = LayoutHelper.LD.ReplaceTextParam(config.MenuName);
                folder.GroupWith(refFolder.UniqueID);
                // paneLevel is a new local on each iteration, so each click handler captures its
                // own level, switches the form to that pane and refreshes the grid shown there.
                folder.AddHandler_Click(SwissAddonFramework.UI.Components.ModeComponent.FormModes.All, null, (SwissAddonFramework.UI.EventHandling.ItemEvents.ClickEventHandler)((SwissAddonFramework.UI.EventHandling.ItemEvents.Click folderClick) => { folderClick.Form.PaneLevel = paneLevel; RefreshGrid(folderClick.Form); }));
                // origTop is captured at creation and restored on every resize, keeping the folder
                // at its initial top; one resize handler is added per config.
                form.AddHandler_Resize(SwissAddonFramework.UI.Components.ModeComponent.FormModes.All, null, (SwissAddonFramework.UI.EventHandling.ItemEvents.FormResizeEventHandler)((SwissAddonFramework.UI.EventHandling.ItemEvents.FormResize resizeEvent) => { folder.Top = origTop; }));
                String gridUID = "COR_G_" + paneLevel.ToString();
                GHGrid grid = new GHGrid(config, form, gridUID);
                // Using the same value as the from and to level makes the grid visible only on its
                // own pane.
                grid.SetPaneLevel(paneLevel, paneLevel);
                // The grid takes the position and size of the item chosen above for this form
                // type.
                grid.SetPosition(tab.Left, tab.Top);
                grid.SetSize(tab.Width, tab.Height);
                grid.AddToForm(form);
                gridList[form.UniqueID].Add(grid);
                paneCnt++;
            }
        }

        private List<String> SplitFormTypes(String formTypes)
        {
            List<String> result = new List<string>();
            // Entries are trimmed and duplicates dropped, in first-seen order. Example: "A, B,A"
            // yields A and B, while "A,,B" also yields an empty entry.
            String[] split = formTypes.Split(',');
            foreach (String formType in split)
            {
                if (!result.Contains(formType.Trim()))
                {
                    result.Add(formType.Trim());
                }
            }
            return result;
        }

        private void OnFormDataEvent(SwissAddonFramework.UI.EventHandling.ItemEvents.FormData bizEvent)
        {

            try
            {
               // The freeze is released in finally even if the refresh throws.
               bizEvent.Form.Freeze(true);
               RefreshGrid(bizEvent.Form);
            }
            catch (Exception exc)
            {
                JalteTix.ModuleUtils.Log(exc);
                SwissAddonFramework.Messaging.StatusBar.WriteError(ModuleUtils.Translate("Failed to refresh grid"));
            }
            finally
            {
                bizEvent.Form.Freeze(false);
            }
        }

        /// <summary>
        /// Runs the query of only the first grid on the form's current pane and keeps the form
        /// frozen while it executes. gridList is looked up by the resolver's form, so the resolver
        /// must have been created with one.
        /// </summary>
        private void Resolver_ParametersResolved(object sender)
        {
            try
            {
                ParameterResolver resolver = (ParameterResolver)sender;
                if (resolver.Config.ParametersResolved)
                {
                    foreach (GHGrid grid in gridList[resolver.Form.UniqueID])
                    {
                        if (grid.Grid.FromPane == resolver.Form.PaneLevel)
                        {
                            try
                            {
                                resolver.Form.Freeze(true);
                                grid.ExecuteQuery();
                            }
                            finally
                            {
                                resolver.Form.Freeze(false);
                            }
                            break;
                        }
                    }
                }
                else
                {
                    SwissAddonFramework.Messaging.StatusBar.WriteWarning(ModuleUtils.Translate("Failed to resolve parameters"));
                }
            }
            catch(Exception exc)
            {
                JalteTix.ModuleUtils.Log(exc);
                SwissAddonFramework.Messaging.StatusBar.WriteError(ModuleUtils.Translate("Failed to resolve parameters"));
            }
        }
    }
}
