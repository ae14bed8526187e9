using SwissAddonFramework.UI.Components;
using SwissAddonFramework.UI.EventHandling.MenuEvents;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.Language;
using JalteTix.Logic.Code;
using JalteTix.View;

namespace JalteTix.Logic.NewMenu
{
    /// <summary>
    /// Single instance that keeps the menus given to AddItems, keyed by MenuUID. It creates them in
    /// the client and dispatches their clicks.
    /// </summary>
    class NewMenuHandler
    {
        private Dictionary<string, NewMenu> newMenuList;

        private static NewMenuHandler nmh;

        private NewMenuHandler()
        {
            newMenuList = new Dictionary<string, NewMenu>();
        }

        #region events
        /// <summary>
        /// Handles the new menu click.
        /// </summary>
        /// <param name="eventVal">The event val.</param>
        private void HandleNewMenuClick(MenuClick eventVal)
        {
            CustomizeEvent ce = new CustomizeEvent(eventVal);
            // The click carries the menu's UID, which is the dictionary key. Only menus in
            // newMenuList get this handler attached.
            NewMenu nm = newMenuList[eventVal.UniqueId];
            ce.RuleInfo = nm;
            if (nm.FunctionType == FunctionButton.FunctionType.SHELL)
            {
                try
                {
                    String s = newMenuList[eventVal.UniqueId].Function;
                    String[] sf;
                    // Splits Function into program and arguments. A leading quote allows spaces in
                    // the path: "C:\My Tools\run.exe" -a gives the path C:\My Tools\run.exe and
                    // the arguments " -a", with the leading space kept. Without a quote, the first
                    // space separates them: notepad.exe a.txt gives notepad.exe and a.txt. If the
                    // closing quote is missing, the whole remainder is taken as the path.
                    if (s.StartsWith("\""))
                    {
                        s = s.Substring(1);
                        sf = s.Split("\"".ToCharArray(), 2);
                    }
                    else
                    {
                        sf = s.Split(" ".ToCharArray(), 2);
                    }
                    Process.Start(sf[0], sf.Length > 1 ? sf[1] : string.Empty);
                }
                catch (Exception ex)
                {
                    // The error is shown on the status bar and is not rethrown out of the click
                    // handler.
                    StatusBar.WriteError("Error while executing Shell: " + ex.Message);
                }
            }
            else if (nm.FunctionType == FunctionButton.FunctionType.CSCODE)
            {


                try
                {
                    // The name must match the one AddMethod registered in AddItems.
                    CodeManager.GetCSManager().Execute("NM_" + nm.Key, ce);
                }
                catch (CodeCompilerException cce)
                {
                    CodeEditor.ShowCodeEditor(CodeEditor.Language.CS, cce);
                }
                catch (Exception ex)
                {
                    // The inner exception, when present, supplies the message and line. The outer
                    // exception is still written to the module log.
                    Exception innerE = ex.InnerException != null ? ex.InnerException : ex;
                    SwissAddonFramework.Messaging.Debug.WriteMessage("customize C# rule " + nm.Key + " runtime error: " + innerE.Message + "\n(Inner)-Trace:\n" + innerE.StackTrace, SwissAddonFramework.Messaging.Debug.DebugLevel.ERROR);
                    ModuleUtils.Log(ex);
                    // The editor opens only in debug mode; otherwise the error is only logged.
                    if (CodeManager.GetCSManager().DebugMode)
                    {
                        CodeEditor.ShowCodeEditor(CodeEditor.Language.CS,
                            CodeEditor.ParseType.METHOD,
                            "NM_" + nm.Key,
                            CodeManager.GetCSManager().Sourcecode,
                            delegate(CodeEditor editor)
                            {
                                StackTrace st = new StackTrace(innerE, true);
                                editor.MarkLine(st.GetFrame(st.FrameCount - 1).GetFileLineNumber() - 1, 0, true);
                                editor.AddMessage(CodeEditor.MessageType.ERROR, st.GetFrame(st.FrameCount - 1).GetFileLineNumber(), innerE.Message);
                                // The editor only displays the failing source, so saving is
                                // switched off.
                                editor.SaveButton = false;
                            });
                    }
                }
            }
            else if (nm.FunctionType == FunctionButton.FunctionType.VBCODE)
            {
                try
                {
                    CodeManager.GetVBManager().Execute("NM_" + nm.Key, ce);
                }
                catch (CodeCompilerException cce)
                {
                    CodeEditor.ShowCodeEditor(CodeEditor.Language.VBNET, cce);
                }
                catch (Exception ex)
                {
                    // Same handling as the C# branch, using the VB.NET code manager.
                    Exception innerE = ex.InnerException != null ? ex.InnerException : ex;
                    SwissAddonFramework.Messaging.Debug.WriteMessage("customize VB rule " + nm.Key + " runtime error: " + innerE.Message + "\n(Inner)-Trace:\n" + innerE.StackTrace, SwissAddonFramework.Messaging.Debug.DebugLevel.ERROR);
                    ModuleUtils.Log(ex);
                    if (CodeManager.GetVBManager().DebugMode)
                    {
                        CodeEditor.ShowCodeEditor(CodeEditor.Language.VBNET,
                            CodeEditor.ParseType.METHOD,
                            "NM_" + nm.Key,
                            CodeManager.GetVBManager().Sourcecode,
                            delegate(CodeEditor editor)
                            {
                                StackTrace st = new StackTrace(innerE, true);
                                editor.MarkLine(st.GetFrame(st.FrameCount - 1).GetFileLineNumber() - 1, 0, true);
                                editor.AddMessage(CodeEditor.MessageType.ERROR, st.GetFrame(st.FrameCount - 1).GetFileLineNumber(), innerE.Message);
                                editor.SaveButton = false;
                            });
                    }
                }
            }
        }

        /// <summary>
        /// First Way to Create the Menus. 
        /// Prefered Way for single Menu or a Low Amount of Menus.
        /// </summary>
        private void ShowNewMenu()
        {
            // create Parent - Child Association "Database"
            Dictionary<string, List<NewMenu>> parentChildAssociationList = new Dictionary<string, List<NewMenu>>();
            // Menus with an empty Parent form their own group under the empty key.
            foreach (NewMenu nm in this.newMenuList.Values)
            {
                if (!parentChildAssociationList.ContainsKey(nm.Parent))
                    parentChildAssociationList.Add(nm.Parent, new List<NewMenu>());
                parentChildAssociationList[nm.Parent].Add(nm);
            }

            // if the Association List is empty, return
            // nothing has to be added. Otherwise an exception would be thrown
            if (parentChildAssociationList.Count == 0)
                return;

            // Buld up the Menus
            #region Add Te Menus
            {
                List<string> parents = new List<string>(); // all parents
                foreach (string s in parentChildAssociationList.Keys)
                    parents.Add(s);
                List<string> sortedParents = new List<string>(); // parents, sorted beginning from the Root to the Leaf - WorkSpace

                // insert all parent for the first time - inset first child, then the childs parent again until we reach the Root

                bool found = true;
                // Orders the parent groups so each group is created after the group that creates
                // its parent menu. While current is the MenuUID of a child in a still-pending
                // group, the walk moves up to that group's key, then emits the key it ends on.
                // Example: X under R and Y under X, with parents [X, R]: it starts at X, moves up
                // to R and emits R, then emits X. Parent links among new menus must not form a
                // loop, or the inner walk never ends.
                string current = parents[0];
                // add items
                while (parents.Count != 0)
                {
                    found = true;
                    while (found)
                    {
                        found = false;
                        foreach (string p in parents) // find all Items which cant be found in Childs of the parents
                        {
                            for (int i = 0; i < parentChildAssociationList[p].Count; i++)
                            {
                                if (current == parentChildAssociationList[p][i].MenuUID)
                                {
                                    found = true;
                                    current = parentChildAssociationList[p][i].Parent;
                                    break;
                                }
                            }
                            if (found) break;
                        }
                    }
                    sortedParents.Add(current); // Add this Element, even if it isnt an parent
                    parents.Remove(current); // Remove the Element from the list
                    if (parents.Count == 0) break; // if the List is empty, break because there are no new to add
                    current = parents[0]; // change the current element
                }

                int j;
                MenuItem smi, mi;
                int k;
                List<NewMenu> nml;
                for (k = 0; k < sortedParents.Count; k++) // use the parent list - get only items. no empty ones
                {
                    nml = parentChildAssociationList[sortedParents[k]];
                    // Sorts siblings by Position through NewMenu.CompareTo.
                    nml.Sort();
                    foreach (NewMenu nm in nml)
                    {
                        try
                        {
                            // get the Parent
                            smi = MenuItem.GetFromUID(nm.Parent);
                            // create the Child
                            mi = MenuItem.CreateNew(nm.MenuUID);
                            mi.Value = nm.MenuName;
                            mi.Image = nm.PicturePath;
                            mi.Type = nm.Type;
                            if (!string.IsNullOrEmpty(nm.Position))
                            {
                                j = -1;
                                // int.TryParse sets j to 0 when it fails, so a non-numeric
                                // Position becomes 0, not -1.
                                int.TryParse(nm.Position, out j);
                                mi.Position = j;
                            }
                            // Add the child
                            smi.SubMenus.AddMenuItem(mi);
                            // reload the parent
                            smi.Load();

                            // A new pop-up is fetched and loaded again so that groups handled
                            // later can add their children under it.
                            if (nm.Type == MenuItem.MenuType.mt_POPUP)
                            {
                                mi = MenuItem.GetFromUID(nm.MenuUID);
                                mi.Load();
                            }
                            else if (nm.Type == MenuItem.MenuType.mt_STRING)
                            {
                                // Existing handlers are cleared first so a click is handled only
                                // once, even if the menu was set up before.
                                mi.RemoveAllHandlers();
                                mi.AddHandler_Click(HandleNewMenuClick);
                            }
                        }
                        catch (Exception e)
                        {
                            ModuleUtils.Log(e);
                            StatusBar.WriteError("Error while loading the new menus. Please check your menu settings in zenterel customize!");
                            // Rethrows with the menu's identifiers. Menus after the failing one
                            // are not created.
                            throw new Exception("MenuID: " + nm.MenuUID + " / MenuName: " + nm.MenuName + " / Parent: " + nm.Parent + " /" + e.Message);
                        }
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// Used the MenuCreator Helper class.
        /// Fast way for a high amount of Menus. 
        /// Prefered Way for the First Time.
        /// </summary>
        private void ShowNewMenuFast()
        {
            NewMenuCreator nmc = NewMenuCreator.GetInstance();

            // create Parent - Child Association "Database"
            Dictionary<string, List<NewMenu>> parentChildAssociationList = new Dictionary<string, List<NewMenu>>();
            foreach (NewMenu nm in this.newMenuList.Values)
            {
                // Menus without a Parent are left out here, unlike in ShowNewMenu, so this method
                // never creates them.
                if (!string.IsNullOrEmpty(nm.Parent))
                {
                    if (!parentChildAssociationList.ContainsKey(nm.Parent))
                        parentChildAssociationList.Add(nm.Parent, new List<NewMenu>());
                    parentChildAssociationList[nm.Parent].Add(nm);
                }
            }

            // if the Association List is empty, return
            // nothing has to be added. Otherwise an exception would be thrown
            if (parentChildAssociationList.Count == 0)
                return;

            // Buld up the Menus
            List<string> parents = new List<string>(); // all parents
            foreach (string s in parentChildAssociationList.Keys)
                parents.Add(s);
            List<string> sortedParents = new List<string>(); // parents, sorted beginning from the Root to the Leaf - WorkSpace

            // insert all parent for the first time - inset first child, then the childs parent again until we reach the Root

            bool found = true;
            // Same ordering walk as in ShowNewMenu: a group is emitted only after the group that
            // creates its parent. Parent links must not form a loop.
            string current = parents[0];
            // add items
            while (parents.Count != 0)
            {
                found = true;
                while (found)
                {
                    found = false;
                    foreach (string p in parents) // find all Items which cant be found in Childs of the parents
                    {
                        for (int i = 0; i < parentChildAssociationList[p].Count; i++)
                        {
                            if (current == parentChildAssociationList[p][i].MenuUID)
                            {
                                found = true;
                                current = parentChildAssociationList[p][i].Parent;
                                break;
                            }
                        }
                        if (found) break;
                    }
                }
                sortedParents.Add(current); // Add this Element, even if it isnt an parent
                parents.Remove(current); // Remove the Element from the list
                if (parents.Count == 0) break; // if the List is empty, break because there are no new to add
                current = parents[0]; // change the current element
            }

            int k;
            List<NewMenu> nml;
            for (k = 0; k < sortedParents.Count; k++) // use the parent list - get only items. no empty ones
            {
                nml = parentChildAssociationList[sortedParents[k]];
                nml.Sort();
                foreach (NewMenu nm in nml)
                {
                    // This only queues the item; nothing exists in the client until
                    // LoadBatchMenuItems runs.
                    nmc.Add(new NewMenuCreator.BatchMenuItem(nm.MenuUID, nm.Parent, nm.MenuName, nm.Position, nm.Type, nm.PicturePath));
                }
            }
            nmc.LoadBatchMenuItems();
            MenuItem mi;
            // Handlers are attached after the batch load because GetFromUID needs the created
            // items. Function menus skipped above for having no Parent were not created and get
            // none.
            foreach (NewMenu nm in this.newMenuList.Values)
            {
                if (nm.Type == MenuItem.MenuType.mt_STRING && !string.IsNullOrEmpty(nm.Parent))
                {
                    mi = MenuItem.GetFromUID(nm.MenuUID);
                    mi.RemoveAllHandlers();
                    mi.AddHandler_Click(HandleNewMenuClick);
                }
            }

        }
        #endregion
        #region public functions

        /// <summary>
        /// Gets the handler.
        /// </summary>
        /// <returns></returns>
        public static NewMenuHandler GetHandler()
        {
            // Created on first use. The constructor is private, so this is the only instance.
            if (nmh == null)
                nmh = new NewMenuHandler();
            return nmh;
        }

        /// <summary>
        /// Used to test the New Menus
        /// </summary>
        public void Global_MenuEvent(ref SAPbouiCOM.MenuEvent pVal, ref bool BubbleEvent)
        {
            try
            {
                // Only writes the Function text of known menus to the console. Errors go to the
                // log and the status bar.
                if (this.newMenuList.ContainsKey(pVal.MenuUID))
                {
                    Console.WriteLine(this.newMenuList[pVal.MenuUID].Function);
                }
            }
            catch (Exception ex)
            {
                ModuleUtils.Log(ex);
                SwissAddonFramework.Messaging.StatusBar.WriteError(SwissAddonFramework.Language.LanguageManager.T("EVVILIX", "Error in NewMenuHandler: " + ex.Message));
            }
        }

        /// <summary>
        /// Adds the items.
        /// 
        /// Should only be called at the first loading. Beause of the way to create the menus the program has to be restarted for every reload.
        /// </summary>
        /// <param name="items">The items.</param>
        public void AddItems(List<NewMenu> items)
        {
            // remove old Menus
            // chose fast way, because i only need the UID to remove the Click
            // using the Slow way would use to much Memory and werent necessary
            foreach (NewMenu nm in this.newMenuList.Values)
            {
                // remove Clicks
                try
                {
                    // A menu that can no longer be found is skipped, since only its handlers were
                    // to be removed.
                    MenuItem mi = MenuItem.GetFromUID(nm.MenuUID);
                    mi.RemoveAllHandlers();
                }
                catch(Exception)
                {
                    // nothing
                }
                // Remove Codes
                if (nm.FunctionType == FunctionButton.FunctionType.CSCODE)
                {
                    // Removes the script registered under the same "NM_" + Key name, so a reload
                    // does not keep old code.
                    CodeManager.GetCSManager().RemoveMethod("NM_" + nm.Key);
                }
                if (nm.FunctionType == FunctionButton.FunctionType.VBCODE)
                {
                    CodeManager.GetVBManager().RemoveMethod("NM_" + nm.Key);
                }
            }

            // clear Dictionary. otherwise old MenuItems would still exist
            this.newMenuList.Clear();

            foreach (NewMenu nm in items)
            {
                // Menus that fail the permission check are neither stored nor created, and their
                // scripts are not registered.
                if (Constants.CheckPermission(nm.Permission))
                {
                    // A duplicate MenuUID makes Add throw and stops the load, with the earlier
                    // menus already stored and their scripts registered.
                    this.newMenuList.Add(nm.MenuUID, nm);
                    // Only Function menus get a script registered; a pop-up's Function is ignored.
                    if (nm.Type == MenuItem.MenuType.mt_STRING)
                    {
                        if(nm.FunctionType == FunctionButton.FunctionType.CSCODE)
                        {
                            CodeManager.GetCSManager().AddMethod("NM_" + nm.Key, nm.Function);
                        }
                        else if (nm.FunctionType == FunctionButton.FunctionType.VBCODE)
                        {
                            CodeManager.GetVBManager().AddMethod("NM_" + nm.Key, nm.Function);
                        }
                    }
                }
            }

            // Show The New Menus
            // Fast Way
            this.ShowNewMenuFast();
        }
        #endregion
    }
}
