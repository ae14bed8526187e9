/*
 * Adds a custom popup to two existing menus, and enables and relabels its entries on every
 * right-click so they fit the clicked form, item, column and row. A single shared instance from
 * GetManager must first have AddRightClickMenuEntries queue the entries, then
 * AddRightClickMenuEvents look them up by UID and attach click handlers. HandleSAPRightClick then
 * runs for each context-menu event. The before phase stores the click location in fields, builds a
 * per-form "Show Invisible Fields" submenu and turns entries on. The after phase turns every entry
 * off and removes that submenu's dynamic items. Click handlers read the stored location to open
 * wizards or add, toggle or delete rules.
 */
using BrilaNix.View;
using JalteTix.Logic.EasyFunction;
using JalteTix.Logic.FieldOptimizer;
using JalteTix.Logic.Wizards;
using JalteTix.View;
using SwissAddonFramework;
using SwissAddonFramework.Language;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework.UI.EventHandling.MenuEvents;
using System;
using System.Collections.Generic;
using System.IO;

namespace JalteTix.Logic
{
    /// <summary>
    /// Holds the custom menu entries and the location of the last right-click, so click handlers
    /// that run later know which form, item, column and row to act on.
    /// </summary>
    class RightClickHandler
    {
        /// <summary>
        /// Custom popup under dataMenu; it has no click handler and is only reloaded after its
        /// children are enabled and relabelled in RightClickEventBefore.
        /// </summary>
        MenuItem ccFolder;
        MenuItem editFolder;
        MenuItem manFieldMenu;
        MenuItem colorFieldMenu;
        MenuItem invisibleFieldMenu;
        MenuItem lockFieldMenu;
        MenuItem showInvisibleFieldMenu;
        /// <summary>
        /// Its label switches between the add and remove texts, and the FOLDER case in
        /// RightClickEventBefore reads that label back to decide whether invisibleFieldMenu is
        /// enabled.
        /// </summary>
        MenuItem newFolderMenu;
        MenuItem newItemMenu;
        MenuItem newItemMenuAdvanced;
        MenuItem newCFLMenu;
        MenuItem moveFieldMenu;
        MenuItem moveFieldMenuAdvanced;
        MenuItem validateFieldMenu;
        MenuItem viewActiveRulesMenu;
        MenuItem copyPlaceholderMenu;
        MenuItem newOptimizerRuleMenu;
        MenuItem newFunctionButtonRuleMenu;
        MenuItem newEasyRowFunctionRuleMenu;
        MenuItem newUDTHandlerMenu;
        MenuItem newMenuMenu;
        MenuItem addUserQueryMenu;
        MenuItem tabOrderMenu;

        /// <summary>
        /// Both base menus are looked up once, when the single instance is constructed, so they
        /// must exist by the first call to GetManager.
        /// </summary>
        MenuItem dataMenu = MenuItem.GetFromUID("1280");
        MenuItem editMenu = MenuItem.GetFromUID("768");
        /// <summary>
        /// formUID, itemUID, row and column are overwritten on every before-phase right-click and
        /// read by all click handlers, so each click acts on the most recent right-click location.
        /// </summary>
        string formUID;
        string itemUID;
        int row;
        string column;
        /// <summary>
        /// Invisible item texts for the current form, filled in the before phase and reused in the
        /// after phase and in showField; starting it empty lets the after phase's Count check pass
        /// before any before phase has run.
        /// </summary>
        List<String> invisibleItems;

        /// <summary>
        /// Private so the only instance comes from GetManager.
        /// </summary>
        private RightClickHandler()
        {
            invisibleItems = new List<String>();
        }

        private static RightClickHandler rch;
        /// <summary>
        /// Creates the instance on the first call and returns that same instance on every later
        /// call.
        /// </summary>
        internal static RightClickHandler GetManager()
        {
            if (rch == null)
                rch = new RightClickHandler();
            return rch;
        }

        /// <summary>
        /// Queues the entries with MenuCreator instead of creating them directly: one popup with
        /// twenty entries under dataMenu and one popup with two entries under editMenu. Each child
        /// names its parent by UID, so the popups are added before their children.
        /// </summary>
        public void AddRightClickMenuEntries()
        {
            MenuCreator mc = MenuCreator.GetInstance();
            mc.Add(new MenuCreator.BatchMenuItem("COR_CUS_RWF", dataMenu.UniqueID, "zenterel customize", "", MenuItem.MenuType.mt_POPUP, Constants.PICTUREPATH));
            mc.Add(new MenuCreator.BatchMenuItem("COR_CUS_RMAN", "COR_CUS_RWF", LanguageManager.T("EVVILIX", "Mandatory Field"), "", MenuItem.MenuType.mt_STRING, GetPicturePath("Mandatory.bmp"), false));
            mc.Add(new MenuCreator.BatchMenuItem("COR_CUS_RCOL", "COR_CUS_RWF", LanguageManager.T("EVVILIX", "Color Field"), "", MenuItem.MenuType.mt_STRING, GetPicturePath("ColorField.bmp"), false));
            mc.Add(new MenuCreator.BatchMenuItem("COR_CUS_RINV", "COR_CUS_RWF", LanguageManager.T("EVVILIX", "Invisible Field"), "", MenuItem.MenuType.mt_STRING, GetPicturePath("HideField.bmp"), false));
            mc.Add(new MenuCreator.BatchMenuItem("COR_CUS_RLOC", "COR_CUS_RWF", LanguageManager.T("EVVILIX", "Lock Field"), "", MenuItem.MenuType.mt_STRING, GetPicturePath("LockFields.bmp"), false));
            mc.Add(new MenuCreator.BatchMenuItem("COR_CUS_NFO", "COR_CUS_RWF", LanguageManager.T("EVVILIX", "Add new Folder"), "", MenuItem.MenuType.mt_STRING, GetPicturePath("AddCFL.bmp"), false));
            mc.Add(new MenuCreator.BatchMenuItem("COR_CUS_NIT", "COR_CUS_RWF", LanguageManager.T("EVVILIX", "Add new UDF"), "", MenuItem.MenuType.mt_STRING, GetPicturePath("CopyUDFToMain.bmp"), false));
            mc.Add(new MenuCreator.BatchMenuItem("COR_CUS_NITA", "COR_CUS_RWF", LanguageManager.T("EVVILIX", "Add new UDF (Advanced)"), "", MenuItem.MenuType.mt_STRING, GetPicturePath("CopyUDFToMain.bmp"), false));
            // Created as a popup, not a string entry, so RightClickEventBefore can hang one item
            // per invisible field below it.
            mc.Add(new MenuCreator.BatchMenuItem("COR_CUS_SINV", "COR_CUS_RWF", LanguageManager.T("EVVILIX", "Show Invisible Fields"), "", MenuItem.MenuType.mt_POPUP, GetPicturePath("UnhideField.bmp"), false));
            mc.Add(new MenuCreator.BatchMenuItem("COR_CUS_NCFL", "COR_CUS_RWF", LanguageManager.T("EVVILIX", "Add CFL"), "", MenuItem.MenuType.mt_STRING, GetPicturePath("AddCFL.bmp"), false));
            mc.Add(new MenuCreator.BatchMenuItem("COR_CUS_MF", "COR_CUS_RWF", LanguageManager.T("EVVILIX", "Move Field"), "", MenuItem.MenuType.mt_STRING, GetPicturePath("Movefield.bmp"), false));
            mc.Add(new MenuCreator.BatchMenuItem("COR_CUS_MFA", "COR_CUS_RWF", LanguageManager.T("EVVILIX", "Move Field (Advanced)"), "", MenuItem.MenuType.mt_STRING, GetPicturePath("Movefield.bmp"), false));
            mc.Add(new MenuCreator.BatchMenuItem("COR_CUS_VAL", "COR_CUS_RWF", LanguageManager.T("EVVILIX", "Validate"), "", MenuItem.MenuType.mt_STRING, GetPicturePath("Validate.bmp"), false));
            mc.Add(new MenuCreator.BatchMenuItem("COR_CUS_CPLC", "COR_CUS_RWF", LanguageManager.T("EVVILIX", "Copy Placeholder to Clipboard"), "", MenuItem.MenuType.mt_STRING, GetPicturePath("PlaceholderClipboard.bmp"), false));
            mc.Add(new MenuCreator.BatchMenuItem("COR_CUS_VRUL", "COR_CUS_RWF", LanguageManager.T("EVVILIX", "View Rules on Form"), "", MenuItem.MenuType.mt_STRING, GetPicturePath("ActiveRulesOnForm.bmp"), false));
            mc.Add(new MenuCreator.BatchMenuItem("COR_CUS_NOPT", "COR_CUS_RWF", LanguageManager.T("EVVILIX", "Create new Optimizer Rule"), "", MenuItem.MenuType.mt_STRING, GetPicturePath("NewOptimizerRule.bmp"), false));
            mc.Add(new MenuCreator.BatchMenuItem("COR_CUS_NFB", "COR_CUS_RWF", LanguageManager.T("EVVILIX", "Create new Function Button Rule"), "", MenuItem.MenuType.mt_STRING, GetPicturePath("NewFunctionButtonRule.bmp"), false));
            mc.Add(new MenuCreator.BatchMenuItem("COR_CUS_NRF", "COR_CUS_RWF", LanguageManager.T("EVVILIX", "Create new Easy Row Function Rule"), "", MenuItem.MenuType.mt_STRING, GetPicturePath("NewEasyRowFunctionRule.bmp"), false));
            mc.Add(new MenuCreator.BatchMenuItem("COR_CUS_UDTH", "COR_CUS_RWF", LanguageManager.T("EVVILIX", "Create new UDT Handler"), "", MenuItem.MenuType.mt_STRING, GetPicturePath("CreateNewUDTHandler.bmp"), false));
            mc.Add(new MenuCreator.BatchMenuItem("COR_CUS_TWZ", "COR_CUS_RWF", LanguageManager.T("EVVILIX", "Start Recording Tab Order"), "", MenuItem.MenuType.mt_STRING, GetPicturePath("StartRecording.bmp"), false));

            // Second popup, under the edit menu; its two children are enabled only for form type
            // "169", when a parent menu UID was found.
            mc.Add(new MenuCreator.BatchMenuItem("COR_CUS_EWF", editMenu.UniqueID, "zenterel customize", "", MenuItem.MenuType.mt_POPUP, Constants.PICTUREPATH));
            mc.Add(new MenuCreator.BatchMenuItem("COR_CUS_NMN", "COR_CUS_EWF", LanguageManager.T("EVVILIX", "Add menu entry"), "", MenuItem.MenuType.mt_STRING, "", false));
            mc.Add(new MenuCreator.BatchMenuItem("COR_CUS_UQR", "COR_CUS_EWF", LanguageManager.T("EVVILIX", "Add user query"), "", MenuItem.MenuType.mt_STRING, "", false));

        }
        /// <summary>
        /// Looks up each entry by the UID given in AddRightClickMenuEntries and stores it in a
        /// field, so those entries must already exist. It then attaches one click handler to each
        /// entry except the two popups and the invisible-fields submenu. The submenu's children get
        /// showField when they are created.
        /// </summary>
        public void AddRightClickMenuEvents()
        {
            ccFolder = SwissAddonFramework.UI.Components.MenuItem.GetFromUID("COR_CUS_RWF");
            editFolder = SwissAddonFramework.UI.Components.MenuItem.GetFromUID("COR_CUS_EWF");
            manFieldMenu = SwissAddonFramework.UI.Components.MenuItem.GetFromUID("COR_CUS_RMAN");
            colorFieldMenu = SwissAddonFramework.UI.Components.MenuItem.GetFromUID("COR_CUS_RCOL");
            invisibleFieldMenu = SwissAddonFramework.UI.Components.MenuItem.GetFromUID("COR_CUS_RINV");
            lockFieldMenu = SwissAddonFramework.UI.Components.MenuItem.GetFromUID("COR_CUS_RLOC");
            newFolderMenu = SwissAddonFramework.UI.Components.MenuItem.GetFromUID("COR_CUS_NFO");
            newItemMenu = SwissAddonFramework.UI.Components.MenuItem.GetFromUID("COR_CUS_NIT");
            newItemMenuAdvanced = SwissAddonFramework.UI.Components.MenuItem.GetFromUID("COR_CUS_NITA");
            showInvisibleFieldMenu = SwissAddonFramework.UI.Components.MenuItem.GetFromUID("COR_CUS_SINV");
            newCFLMenu = SwissAddonFramework.UI.Components.MenuItem.GetFromUID("COR_CUS_NCFL");
            moveFieldMenu = SwissAddonFramework.UI.Components.MenuItem.GetFromUID("COR_CUS_MF");
            moveFieldMenuAdvanced = SwissAddonFramework.UI.Components.MenuItem.GetFromUID("COR_CUS_MFA");
            validateFieldMenu = SwissAddonFramework.UI.Components.MenuItem.GetFromUID("COR_CUS_VAL");
            copyPlaceholderMenu = SwissAddonFramework.UI.Components.MenuItem.GetFromUID("COR_CUS_CPLC");
            viewActiveRulesMenu = SwissAddonFramework.UI.Components.MenuItem.GetFromUID("COR_CUS_VRUL");
            newOptimizerRuleMenu = SwissAddonFramework.UI.Components.MenuItem.GetFromUID("COR_CUS_NOPT");
            newFunctionButtonRuleMenu = SwissAddonFramework.UI.Components.MenuItem.GetFromUID("COR_CUS_NFB");
            newEasyRowFunctionRuleMenu = SwissAddonFramework.UI.Components.MenuItem.GetFromUID("COR_CUS_NRF");
            newUDTHandlerMenu = SwissAddonFramework.UI.Components.MenuItem.GetFromUID("COR_CUS_UDTH");
            newMenuMenu = SwissAddonFramework.UI.Components.MenuItem.GetFromUID("COR_CUS_NMN");
            addUserQueryMenu = SwissAddonFramework.UI.Components.MenuItem.GetFromUID("COR_CUS_UQR");
            tabOrderMenu = SwissAddonFramework.UI.Components.MenuItem.GetFromUID("COR_CUS_TWZ");

            manFieldMenu.AddHandler_Click(manFieldMenuClicked);
            colorFieldMenu.AddHandler_Click(colorFieldMenuClicked);
            invisibleFieldMenu.AddHandler_Click(invisibleFieldMenuClicked);
            lockFieldMenu.AddHandler_Click(lockFieldMenuClicked);
            newFolderMenu.AddHandler_Click(newFolderMenuClicked);
            newItemMenu.AddHandler_Click(newItemMenuClicked);
            newItemMenuAdvanced.AddHandler_Click(newItemMenuAdvancedClicked);
            newCFLMenu.AddHandler_Click(newCFLMenuClicked);

            moveFieldMenu.AddHandler_Click(moveFieldMenuClicked);
            moveFieldMenuAdvanced.AddHandler_Click(moveFieldMenuAdvancedClicked);
            validateFieldMenu.AddHandler_Click(validateFieldMenuClicked);
            copyPlaceholderMenu.AddHandler_Click(copyPlaceholderMenuClicked);
            viewActiveRulesMenu.AddHandler_Click(viewActiveRulesMenuClicked);
            newOptimizerRuleMenu.AddHandler_Click(newOptimizerRuleMenuClicked);
            newFunctionButtonRuleMenu.AddHandler_Click(newFunctionButtonRuleMenuClicked);
            newEasyRowFunctionRuleMenu.AddHandler_Click(newEasyRowFunctionRuleMenuClicked);
            newUDTHandlerMenu.AddHandler_Click(newUDTHandlerMenuClicked);
            newMenuMenu.AddHandler_Click(newMenuMenuClicked);
            addUserQueryMenu.AddHandler_Click(addUserQueryMenuClicked);
            tabOrderMenu.AddHandler_Click(tabOrderWizardClicked);
        }

        /// <summary>
        /// Splits one context-menu event into two phases. Before the menu opens, entries are
        /// configured and enabled. After it closes, everything is disabled again and the dynamic
        /// items are removed.
        /// </summary>
        public void HandleSAPRightClick(SAPbouiCOM.ContextMenuInfo eventVal)
        {
            if (eventVal.BeforeAction)
                RightClickEventBefore(eventVal);
            else
                RightClickEventAfter(eventVal);
        }

        /// <summary>
        /// Parent menu UID found for the last right-click on a form of type "169".
        /// newMenuMenuClicked and addUserQueryMenuClicked both pass it on as ParentMenuUID.
        /// </summary>
        string newMenuMenuUID = string.Empty;

        /// <summary>
        /// Joins the file name onto Constants.IMGPATH with Path.Combine. For example,
        /// "Validate.bmp" becomes that folder plus the file name.
        /// </summary>
        private string GetPicturePath(string fileName)
        {
            return Path.Combine(Constants.IMGPATH, fileName);
        }

        /// <summary>
        /// Runs before the context menu shows. It only turns entries on and sets their labels, and
        /// relies on RightClickEventAfter having turned all of them off after the previous menu.
        /// Any exception, including the one thrown for an unsupported item type, is logged, and the
        /// rest of the method is skipped, including ccFolder.Load and the advanced-entry updates.
        /// </summary>
        private void RightClickEventBefore(SAPbouiCOM.ContextMenuInfo eventVal)
        {
            try
            {
                // These four fields must be set before any click handler runs, because every
                // handler reads them instead of the event.
                formUID = eventVal.FormUID;
                itemUID = eventVal.ItemUID;
                column = eventVal.ColUID;
                row = eventVal.Row;
                Form myForm = Form.GetFormFromUID(formUID);


                // Loads the form's invisible items again on every right-click.
                // RightClickEventAfter later uses the same list to remove the items created here.
                invisibleItems = InvisibleFieldWizard.InvisibleItems(formUID);
                if (invisibleItems.Count > 0)
                {
                    showInvisibleFieldMenu.Enabled = true;
                    // Adds a fixed "Show all" item first. showField recognises it by the UID
                    // "COR_CUS_SALL" and makes every listed item visible.
                    MenuItem showAllF = MenuItem.CreateNew("COR_CUS_SALL");
                    showAllF.Value = LanguageManager.T("EVVILIX", "Show all");
                    showAllF.Type = MenuItem.MenuType.mt_STRING;
                    showAllF.Enabled = true;
                    showInvisibleFieldMenu.SubMenus.AddMenuItem(showAllF);
                    showAllF.AddHandler_Click(showField);

                    for (int i = 0; i < invisibleItems.Count; i++)
                    {
                        // Each item's UID is "COR_CUS_" followed by the item text. showField cuts
                        // the item UID back out of it from position 8, the length of that prefix.
                        MenuItem showF = MenuItem.CreateNew("COR_CUS_" + invisibleItems[i]);
                        showF.Value = LanguageManager.T("EVVILIX", invisibleItems[i]);
                        showF.Type = MenuItem.MenuType.mt_STRING;
                        showF.Enabled = true;
                        showInvisibleFieldMenu.SubMenus.AddMenuItem(showF);
                        showF.AddHandler_Click(showField);
                    }

                    //Add the seperator after uninvisible field items
                    MenuItem sep = MenuItem.CreateNew("COR_CUS_SEP");
                    sep.Enabled = true;
                    sep.Position = 1;
                    sep.Type = MenuItem.MenuType.mt_SEPERATOR;
                    showInvisibleFieldMenu.SubMenus.AddMenuItem(sep);


                    // Reloads the submenu so the items just added take effect before the menu
                    // opens.
                    showInvisibleFieldMenu.Load();
                }

                // The editor form itself is excluded, so the rule-creation and tab-order entries
                // stay disabled there.
                if (myForm.Type != "COR_CUST_EDITOR")
                {

                    newOptimizerRuleMenu.Enabled = true;
                    newFunctionButtonRuleMenu.Enabled = true;
                    newEasyRowFunctionRuleMenu.Enabled = true;
                    tabOrderMenu.Enabled = true;

                    // Sets the label and image to match the action tabOrderWizardClicked will
                    // take. If a recording is running for this form, the entry offers to stop it.
                    if (RecordTabOrderWizard.IsRecordingInProgress(myForm.UniqueID))
                    {
                        tabOrderMenu.Value = LanguageManager.T("EVVILIX", "Stop Recording Tab Order");
                        tabOrderMenu.Image = GetPicturePath("StopRecording.bmp");
                    }
                    else
                    {
                        tabOrderMenu.Value = LanguageManager.T("EVVILIX", "Start Recording Tab Order");
                        tabOrderMenu.Image = GetPicturePath("StartRecording.bmp");
                    }
                }

                // For this form type, asks MainMenuForm for the popup menu UID at the clicked
                // column, using the clicked row minus one. If the result is empty, both edit-menu
                // entries stay disabled.
                if (myForm.Type == "169")
                {
                    newMenuMenuUID = MainMenuForm.Instance.GetPopupMenuItemUID(myForm, column, row - 1);

                    if (!string.IsNullOrEmpty(newMenuMenuUID))
                    {
                        newMenuMenu.Enabled = true;
                        addUserQueryMenu.Enabled = true;
                    }
                }

                // ruleUID only receives the out values from the RuleExist calls below; none of
                // those values is used in this method.
                string ruleUID = "";
                // An empty ItemUID means the click was on the form itself, which is handled by the
                // else branch further down.
                if (!String.IsNullOrEmpty(eventVal.ItemUID))
                {
                    bool disabled;

                    #region check mandatory
                    // Each rule check shows the remove label only when RuleExist returns true and
                    // its disabled out value is true. Otherwise the add label is restored,
                    // overwriting the label from the previous right-click.
                    if (MandatoryFieldWizard.RuleExist(this.formUID, this.itemUID, this.column, this.row, out ruleUID, out disabled) && disabled != false)
                        manFieldMenu.Value = LanguageManager.T("EVVILIX", "Unmandatory Field");
                    else
                        manFieldMenu.Value = LanguageManager.T("EVVILIX", "Mandatory Field");
                    #endregion

                    #region Color Field
                    if (ColoredFieldsWizard.RuleExist(formUID, itemUID, column, row, out ruleUID, out disabled) && disabled != false)
                        colorFieldMenu.Value = LanguageManager.T("EVVILIX", "Uncolor Field");
                    else
                        colorFieldMenu.Value = LanguageManager.T("EVVILIX", "Color Field");
                    #endregion

                    #region Hide Field
                    if (InvisibleFieldWizard.RuleExist(formUID, itemUID, column, row, out ruleUID, out disabled) && disabled != false)
                    {
                        invisibleFieldMenu.Value = LanguageManager.T("EVVILIX", "Uninvisible Field");
                    }
                    else
                    {
                        invisibleFieldMenu.Value = LanguageManager.T("EVVILIX", "Invisible Field");
                    }
                    #endregion
                    #region Lock Field
                    // Unlike the mandatory, color and invisible checks, the lock rule is looked up
                    // by form and item only, without column and row.
                    if (UnchangeableFieldWizard.RuleExist(formUID, itemUID, out ruleUID, out disabled) && disabled != false)
                    {
                        lockFieldMenu.Value = LanguageManager.T("EVVILIX", "Unlock Field");
                    }
                    else
                    {
                        lockFieldMenu.Value = LanguageManager.T("EVVILIX", "Lock Field");
                    }
                    #endregion

                    #region New Folder
                    // The folder and CFL checks have no disabled flag, so the remove label appears
                    // whenever a rule exists.
                    if (NewFolderWizard.RuleExist(this.formUID, this.itemUID, out ruleUID))
                        newFolderMenu.Value = LanguageManager.T("EVVILIX", "Remove folder");
                    else
                        newFolderMenu.Value = LanguageManager.T("EVVILIX", "Add folder");
                    #endregion

                    #region New Item
                    // newItemMenuClicked repeats this same check when clicked, so the label and
                    // the action taken always agree.
                    if (NewItemWizard2.RuleExist(this.formUID, this.itemUID, out ruleUID, out disabled) && disabled != false)
                    {
                        newItemMenu.Value = LanguageManager.T("EVVILIX", "Remove UDF");
                    }
                    else
                    {
                        newItemMenu.Value = LanguageManager.T("EVVILIX", "Add new UDF");
                    }
                    #endregion

                    #region New CFL
                    if (NewCFLWizard.RuleExist(this.formUID, this.itemUID, this.column, out ruleUID))
                        newCFLMenu.Value = LanguageManager.T("EVVILIX", "Remove CFL");
                    else
                        newCFLMenu.Value = LanguageManager.T("EVVILIX", "Add CFL");
                    #endregion

                    #region Move Field
                    // moveFieldMenuClicked repeats this same check. The "Move Field" label read at
                    // the end of this method also decides whether the advanced move entry is
                    // enabled.
                    if (MoveFieldWizard2.RuleExist(formUID, itemUID, out ruleUID, out disabled) && disabled != false)
                        moveFieldMenu.Value = LanguageManager.T("EVVILIX", "Set field back");
                    else
                        moveFieldMenu.Value = LanguageManager.T("EVVILIX", "Move Field");
                    #endregion

                    #region Its a match! (do not delete!)
                    // Looks up the clicked item's type. Each case enables only the entries that
                    // make sense for that type; all others keep the disabled state set by the
                    // previous after phase.
                    Item.ItemType itemType = Item.GetFromUID(Form.GetFormFromUID(eventVal.FormUID), eventVal.ItemUID).Type;
                    switch (itemType)
                    {
                        case Item.ItemType.BUTTON:
                        case Item.ItemType.Grid:
                        case Item.ItemType.OPTION_BUTTON:
                            invisibleFieldMenu.Enabled = true;
                            moveFieldMenu.Enabled = true;
                            validateFieldMenu.Enabled = true;
                            copyPlaceholderMenu.Enabled = true;
                            break;

                        // Static items whose UID starts with "NI_" get no entries at all. On forms
                        // whose type starts with "-", only color is offered, without move or hide.
                        case Item.ItemType.STATIC:
                            if (itemUID.StartsWith("NI_"))
                                break;

                            if (!myForm.Type.StartsWith("-"))
                            {
                                moveFieldMenu.Enabled = true;
                                invisibleFieldMenu.Enabled = true;
                            }
                            colorFieldMenu.Enabled = true;
                            break;

                        // For "NI_" items or forms whose type starts with "-", the UDF entry is
                        // offered instead of hide, lock and move.
                        case Item.ItemType.EditText:
                            if (itemUID.StartsWith("NI_") || myForm.Type.StartsWith("-"))
                                newItemMenu.Enabled = true;
                            else
                            {
                                invisibleFieldMenu.Enabled = true;
                                lockFieldMenu.Enabled = true;
                                moveFieldMenu.Enabled = true;
                            }
                            manFieldMenu.Enabled = true;
                            colorFieldMenu.Enabled = true;
                            newCFLMenu.Enabled = true;
                            validateFieldMenu.Enabled = true;
                            copyPlaceholderMenu.Enabled = true;
                            break;

                        // Same as EditText except that the CFL entry is not offered.
                        case Item.ItemType.ComboBox:
                        case Item.ItemType.ExtendedEditText:
                            if (itemUID.StartsWith("NI_") || myForm.Type.StartsWith("-"))
                                newItemMenu.Enabled = true;
                            else
                            {
                                invisibleFieldMenu.Enabled = true;
                                lockFieldMenu.Enabled = true;
                                moveFieldMenu.Enabled = true;
                            }
                            manFieldMenu.Enabled = true;
                            colorFieldMenu.Enabled = true;
                            validateFieldMenu.Enabled = true;
                            copyPlaceholderMenu.Enabled = true;
                            break;

                        case Item.ItemType.CheckBox:
                            manFieldMenu.Enabled = true;
                            colorFieldMenu.Enabled = true;
                            invisibleFieldMenu.Enabled = true;
                            moveFieldMenu.Enabled = true;
                            validateFieldMenu.Enabled = true;
                            copyPlaceholderMenu.Enabled = true;
                            break;

                        case Item.ItemType.MATRIX:
                            manFieldMenu.Enabled = true;
                            invisibleFieldMenu.Enabled = true;
                            newCFLMenu.Enabled = true;
                            moveFieldMenu.Enabled = true;
                            validateFieldMenu.Enabled = true;
                            copyPlaceholderMenu.Enabled = true;
                            break;

                        // Reads back the label set in the New Folder region above, so that region
                        // must run before this switch.
                        case Item.ItemType.FOLDER:
                            newFolderMenu.Enabled = true;
                            if (newFolderMenu.Value == LanguageManager.T("EVVILIX", "Remove folder"))
                            {
                                //Ordner löschen
                                invisibleFieldMenu.Enabled = false;
                            }
                            else
                            {
                                //Ordner hinzufügen
                                invisibleFieldMenu.Enabled = true;
                            }
                            copyPlaceholderMenu.Enabled = true;
                            break;

                        case Item.ItemType.LINKED_BUTTON:
                        case Item.ItemType.PANE_COMBO_BOX:
                        case Item.ItemType.PICTURE:
                            invisibleFieldMenu.Enabled = true;
                            moveFieldMenu.Enabled = true;
                            break;

                        case Item.ItemType.ACTIVE_X:
                        case Item.ItemType.RECTANGLE:
                            invisibleFieldMenu.Enabled = true;
                            break;

                        // Unsupported types throw. The outer catch logs the error, and the popup
                        // is not reloaded for that click.
                        default:
                            throw new NotSupportedException("This itemtype is not supported ('" + itemType + "')");
                    }
                    #endregion

                    // Reloads the popup so the labels and enabled flags set above take effect
                    // before the menu opens.
                    ccFolder.Load();

                }
                else //#!form
                {
                    // For a click on the form itself, outside the editor form, only the form-wide
                    // entries are offered.
                    if (myForm.Type != "COR_CUST_EDITOR")
                    {
                        viewActiveRulesMenu.Enabled = true;
                        validateFieldMenu.Enabled = true;
                        newUDTHandlerMenu.Enabled = true;
                        ccFolder.Load();
                    }
                }
                // The advanced entries are enabled only when their basic entry is enabled and
                // shows its add label. For example, if moveFieldMenu shows "Set field back",
                // moveFieldMenuAdvanced stays disabled.
                newItemMenuAdvanced.Enabled = (newItemMenu.Enabled && newItemMenu.Value == LanguageManager.T("EVVILIX", "Add new UDF"));
                moveFieldMenuAdvanced.Enabled = (moveFieldMenu.Enabled && moveFieldMenu.Value == LanguageManager.T("EVVILIX", "Move Field"));
            }
            catch (Exception ex)
            {
                ModuleUtils.Log(ex);
                Debug.WriteMessage("Error while adding the right click menu: " + ex.Message, Debug.DebugLevel.Exception);
            }
        }

        /// <summary>
        /// Runs after the context menu closes. It disables all entries turned on by the before
        /// phase, so the next right-click starts from a fully disabled menu.
        /// </summary>
        private void RightClickEventAfter(SAPbouiCOM.ContextMenuInfo eventVal)
        {
            manFieldMenu.Enabled = false;
            colorFieldMenu.Enabled = false;
            invisibleFieldMenu.Enabled = false;
            lockFieldMenu.Enabled = false;
            showInvisibleFieldMenu.Enabled = false;
            newFolderMenu.Enabled = false;
            newItemMenu.Enabled = false;
            newItemMenuAdvanced.Enabled = false;
            newCFLMenu.Enabled = false;
            moveFieldMenu.Enabled = false;
            moveFieldMenuAdvanced.Enabled = false;
            validateFieldMenu.Enabled = false;
            copyPlaceholderMenu.Enabled = false;
            viewActiveRulesMenu.Enabled = false;
            newOptimizerRuleMenu.Enabled = false;
            newFunctionButtonRuleMenu.Enabled = false;
            newEasyRowFunctionRuleMenu.Enabled = false;
            newUDTHandlerMenu.Enabled = false;
            newMenuMenu.Enabled = false;
            addUserQueryMenu.Enabled = false;
            tabOrderMenu.Enabled = false;


            // Removes the dynamic items built in the before phase, using the same invisibleItems
            // list. Each one is checked for existence first, so a missing UID is skipped instead
            // of removed.
            if (invisibleItems.Count > 0)
            {
                if (SwissAddonFramework.UI.Components.Menu.MainMenu.Exists("COR_CUS_SALL"))
                {
                    // A new delegate for the same method on this instance matches the one attached
                    // at creation, so the showField handler is detached before the item is
                    // removed.
                    MenuItem.GetFromUID("COR_CUS_SALL").RemoveHandler(new MenuEventHandler(showField));
                    dataMenu.SubMenus.Remove("COR_CUS_SALL");
                }

                if (SwissAddonFramework.UI.Components.Menu.MainMenu.Exists("COR_CUS_SEP"))
                {
                    dataMenu.SubMenus.Remove("COR_CUS_SEP");
                }

                for (int i = 0; i < invisibleItems.Count; i++)
                {
                    if (SwissAddonFramework.UI.Components.Menu.MainMenu.Exists("COR_CUS_" + invisibleItems[i]))
                    {
                        MenuItem.GetFromUID("COR_CUS_" + invisibleItems[i]).RemoveHandler(new MenuEventHandler(showField));
                        dataMenu.SubMenus.Remove("COR_CUS_" + invisibleItems[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Like every click handler here, this works on the location stored by the last before
        /// phase and logs any exception. ExecuteSAPAction is cleared in the finally block, whether
        /// the wizard succeeds or throws.
        /// </summary>
        private void manFieldMenuClicked(MenuClick eventVal)
        {
            try
            {
                new MandatoryFieldWizard().AddRule(this.formUID, this.itemUID, this.column, this.row);
            }
            catch (Exception ex)
            {
                ModuleUtils.Log(ex);
            }
            finally
            {
                eventVal.ExecuteSAPAction = false;
            }
        }

        private void colorFieldMenuClicked(MenuClick eventVal)
        {
            try
            {
                new ColoredFieldsWizard().AddRule(this.formUID, this.itemUID, this.column, this.row);
            }
            catch (Exception ex)
            {
                ModuleUtils.Log(ex);
            }
            finally
            {
                eventVal.ExecuteSAPAction = false;
            }
        }

        private void invisibleFieldMenuClicked(MenuClick eventVal)
        {
            try
            {
                new InvisibleFieldWizard().AddRule(this.formUID, this.itemUID, this.column, this.row);
            }
            catch (Exception ex)
            {
                ModuleUtils.Log(ex);
            }
            finally
            {
                eventVal.ExecuteSAPAction = false;
            }
        }

        /// <summary>
        /// Passes only form and item, matching the lock rule check in RightClickEventBefore.
        /// </summary>
        private void lockFieldMenuClicked(MenuClick eventVal)
        {
            try
            {
                new UnchangeableFieldWizard().AddRule(this.formUID, this.itemUID);
            }
            catch (Exception ex)
            {
                ModuleUtils.Log(ex);
            }
            finally
            {
                eventVal.ExecuteSAPAction = false;
            }
        }

        /// <summary>
        /// Adds an ItemPlacementInsertWizard rule for the stored form and item.
        /// </summary>
        private void replaceFieldMenuClicked(MenuClick eventVal)
        {
            try
            {
                new ItemPlacementInsertWizard().AddRule(this.formUID, this.itemUID);
            }
            catch (Exception ex)
            {
                ModuleUtils.Log(ex);
            }
            finally
            {
                eventVal.ExecuteSAPAction = false;
            }
        }

        private void newFolderMenuClicked(MenuClick eventVal)
        {
            try
            {
                new NewFolderWizard().AddRule(this.formUID, this.itemUID);
            }
            catch (Exception ex)
            {
                ModuleUtils.Log(ex);
            }
            finally
            {
                eventVal.ExecuteSAPAction = false;
            }
        }

        /// <summary>
        /// Checks the rule state again when clicked instead of relying on the label. An existing
        /// rule whose disabled flag is true is deleted by its UID; otherwise a new UDF rule is
        /// added.
        /// </summary>
        private void newItemMenuClicked(MenuClick eventVal)
        {
            try
            {
                string ruleUID = String.Empty;
                bool disabled = false;
                if (NewItemWizard2.RuleExist(this.formUID, this.itemUID, out ruleUID, out disabled) && disabled != false)
                {
                    new NewItemWizard2().DeleteRule(this.formUID, ruleUID);
                }
                else
                {
                    new NewItemWizard2().AddRule(this.formUID, this.itemUID);
                }

            }
            catch (Exception ex)
            {
                ModuleUtils.Log(ex);
            }
            finally
            {
                eventVal.ExecuteSAPAction = false;
            }
        }

        /// <summary>
        /// Always adds a rule through NewItemWizard, never deletes. RightClickEventBefore enables
        /// this entry only while the basic entry shows "Add new UDF".
        /// </summary>
        private void newItemMenuAdvancedClicked(MenuClick eventVal)
        {
            try
            {
                new NewItemWizard().AddRule(this.formUID, this.itemUID);
            }
            catch (Exception ex)
            {
                ModuleUtils.Log(ex);
            }
            finally
            {
                eventVal.ExecuteSAPAction = false;
            }
        }

        /// <summary>
        /// Passes the stored column, so a CFL can target a single matrix column.
        /// </summary>
        private void newCFLMenuClicked(MenuClick eventVal)
        {
            try
            {
                new NewCFLWizard().AddRule(this.formUID, this.itemUID, this.column);
            }
            catch (Exception ex)
            {
                ModuleUtils.Log(ex);
            }
            finally
            {
                eventVal.ExecuteSAPAction = false;
            }
        }
        /// <summary>
        /// Adds a NewEmptyItemWizard rule for the stored form and item.
        /// </summary>
        private void newEmptyItemMenuClicked(MenuClick eventVal)
        {
            try
            {
                new NewEmptyItemWizard().AddRule(this.formUID, this.itemUID);
            }
            catch (Exception ex)
            {
                ModuleUtils.Log(ex);
            }
            finally
            {
                eventVal.ExecuteSAPAction = false;
            }
        }

        /// <summary>
        /// Toggles in the same way as newItemMenuClicked. An existing rule with its disabled flag
        /// set is deleted; otherwise MoveFieldWizard2 adds one.
        /// </summary>
        private void moveFieldMenuClicked(MenuClick eventVal)
        {
            try
            {
                string ruleUID;
                bool disabled;
                if (MoveFieldWizard2.RuleExist(this.formUID, this.itemUID, out ruleUID, out disabled) && disabled != false)
                {
                    new MoveFieldWizard2().DeleteRule(this.formUID, ruleUID);
                }
                else
                {
                    new MoveFieldWizard2().AddRule(this.formUID, this.itemUID);
                }

            }
            catch (Exception ex)
            {
                ModuleUtils.Log(ex);
            }
            finally
            {
                eventVal.ExecuteSAPAction = false;
            }
        }
        /// <summary>
        /// Always adds a rule through the other MoveFieldWizard class; it is enabled only while the
        /// basic entry shows "Move Field".
        /// </summary>
        private void moveFieldMenuAdvancedClicked(MenuClick eventVal)
        {
            try
            {
                new MoveFieldWizard().AddRule(this.formUID, this.itemUID);
            }
            catch (Exception ex)
            {
                ModuleUtils.Log(ex);
            }
            finally
            {
                eventVal.ExecuteSAPAction = false;
            }
        }

        /// <summary>
        /// Looks up validation rules by the form's type, the item and the column. A null or empty
        /// result opens a new EasyFunctionsForm for that item with browsing turned off. Otherwise
        /// the existing rules are listed in a SelectEasyFunctionForm.
        /// </summary>
        private void validateFieldMenuClicked(MenuClick eventVal)
        {
            try
            {
                Form hostForm = Form.GetFormFromUID(this.formUID);

                List<EasyFunctionRule> validationRules = EasyFunctionRule.GetValidationRules(
                        hostForm.Type,
                        this.itemUID,
                        this.column);

                if (validationRules == null || validationRules.Count == 0)
                {
                    var form = new EasyFunctionsForm();
                    form.AllowBrowsing = false;
                    form.Show(hostForm, this.itemUID, this.column);
                }
                else
                {
                    SelectEasyFunctionForm sf = new SelectEasyFunctionForm(
                        hostForm,
                        this.itemUID,
                        this.column
                    );
                    sf.Show(validationRules);
                }
            }
            catch (Exception ex)
            {
                ModuleUtils.Log(ex);

            }
            finally
            {
                eventVal.ExecuteSAPAction = false;
            }
        }

        private void copyPlaceholderMenuClicked(MenuClick eventVal)
        {
            try
            {
                // Builds the placeholder from item and column, with "0" used when the column is
                // empty. For example, item "38" with column "1" gives "$[$38.1.0]", and item "38"
                // with no column gives "$[$38.0.0]".
                string itemPlaceholderPart = String.Format("$[${0}.{1}.0]", this.itemUID, String.IsNullOrEmpty(this.column) ? "0" : this.column);
                Clipboard.SetText(itemPlaceholderPart);
            }
            catch (Exception ex)
            {
                ModuleUtils.Log(ex);
            }
            finally
            {
                eventVal.ExecuteSAPAction = false;
            }
        }

        private void viewActiveRulesMenuClicked(MenuClick eventVal)
        {
            try
            {
                // Resolves the stored form UID to the form whose active rules are shown.
                Form hostForm = Form.GetFormFromUID(this.formUID);
                new ViewActiveRulesForm(hostForm).Show();
            }
            catch (Exception ex)
            {
                ModuleUtils.Log(ex);
            }
            finally
            {
                eventVal.ExecuteSAPAction = false;
            }
        }

        /// <summary>
        /// Takes the form type from the application's active form, not from the stored formUID. If
        /// there is no active form, the optimizer opens without a preset form type.
        /// </summary>
        private void newOptimizerRuleMenuClicked(MenuClick eventVal)
        {
            try
            {
                OptimizerForm2 oForm = new OptimizerForm2();
                SAPbouiCOM.Form sapForm = ((SAPbouiCOM.Application)SwissAddonFramework.B1Connector.GetB1Connector().Application).Forms.ActiveForm;
                if (sapForm != null)
                {
                    oForm.FormType = sapForm.TypeEx;
                }
                oForm.Show();
            }
            catch (Exception ex)
            {
                ModuleUtils.Log(ex);
            }
            finally
            {
                eventVal.ExecuteSAPAction = false;
            }
        }

        /// <summary>
        /// Same pattern as the optimizer entry, but for function-button rules, with the form type
        /// taken from the active form when one exists.
        /// </summary>
        private void newFunctionButtonRuleMenuClicked(MenuClick eventVal)
        {
            try
            {
                FunctionButtonForm2 fForm = new FunctionButtonForm2();
                SAPbouiCOM.Form sapForm = ((SAPbouiCOM.Application)SwissAddonFramework.B1Connector.GetB1Connector().Application).Forms.ActiveForm;
                if (sapForm != null)
                {
                    fForm.FormType = sapForm.TypeEx;
                }
                fForm.Show();
            }
            catch (Exception ex)
            {
                ModuleUtils.Log(ex);
            }
            finally
            {
                eventVal.ExecuteSAPAction = false;
            }
        }

        /// <summary>
        /// Opens the optimizer form in row-function mode and sets no form type.
        /// </summary>
        private void newEasyRowFunctionRuleMenuClicked(MenuClick eventVal)
        {
            try
            {
                OptimizerForm2 oForm = new OptimizerForm2();
                oForm.Show(ExpressionType.ROWFUNCTION);
            }
            catch (Exception ex)
            {
                ModuleUtils.Log(ex);
            }
            finally
            {
                eventVal.ExecuteSAPAction = false;
            }
        }

        /// <summary>
        /// Creates the UDT configuration form with its constructor flag set to true, presets its
        /// source form type from the stored form, then loads it.
        /// </summary>
        private void newUDTHandlerMenuClicked(MenuClick eventVal)
        {
            try
            {
                new UDTConfigForm(true)
                    {
                        SourceFormType = Form.GetFormFromUID(this.formUID).Type,
                    }
                .Load();
            }
            catch (Exception ex)
            {
                ModuleUtils.Log(ex);
            }
            finally
            {
                eventVal.ExecuteSAPAction = false;
            }
        }

        /// <summary>
        /// Stops a recording running for the stored form or starts a new one, matching the label
        /// and image chosen in RightClickEventBefore.
        /// </summary>
        private void tabOrderWizardClicked(MenuClick eventVal)
        {
            try
            {
                if (RecordTabOrderWizard.IsRecordingInProgress(this.formUID))
                {
                    RecordTabOrderWizard.StopRecording(this.formUID);
                }
                else
                {
                    RecordTabOrderWizard.StartRecording(this.formUID);
                }
            }
            catch (Exception ex)
            {
                ModuleUtils.Log(ex);
            }
            finally
            {
                eventVal.ExecuteSAPAction = false;
            }
        }

        /// <summary>
        /// Uses the parent menu UID found in the last before phase; this entry is only enabled when
        /// that UID was not empty.
        /// </summary>
        private void newMenuMenuClicked(MenuClick eventVal)
        {
            try
            {
                new NewMenuWizard()
                {
                    ParentMenuUID = this.newMenuMenuUID,
                }
                .Show();
            }
            catch (Exception ex)
            {
                ModuleUtils.Log(ex);
            }
            finally
            {
                eventVal.ExecuteSAPAction = false;
            }
        }

        /// <summary>
        /// Gets its parent menu UID the same way as newMenuMenuClicked.
        /// </summary>
        private void addUserQueryMenuClicked(MenuClick eventVal)
        {
            try
            {
                new AddUserQueryWizard()
                {
                    ParentMenuUID = this.newMenuMenuUID
                }
                .Show();
            }
            catch (Exception ex)
            {
                ModuleUtils.Log(ex);
            }
            finally
            {
                eventVal.ExecuteSAPAction = false;
            }
        }

        /// <summary>
        /// Adds a DataGridWizard rule for the stored form and item.
        /// </summary>
        private void addDataGridMenuClicked(MenuClick eventVal)
        {
            new DataGridWizard().AddRule(this.formUID, this.itemUID);
        }

        /// <summary>
        /// Makes hidden items visible again by passing each item UID, with an empty column and row
        /// 0, to InvisibleFieldWizard.AddRule. The item UID is cut out of the menu text on the
        /// assumption that a "-" follows it. If no "-" is present, Substring throws; the error is
        /// logged and shown on the status bar.
        /// </summary>
        private void showField(MenuClick eventVal)
        {
            try
            {
                string uniqueID = eventVal.UniqueId;

                if (uniqueID == "COR_CUS_SALL")
                {
                    // For "Show all", every entry in invisibleItems is processed. The UID is taken
                    // as the text before the "-", minus one more character. For example, "38 -
                    // Price" has its "-" at index 3, so Substring(0, 2) gives "38".
                    for (int i = 0; i < invisibleItems.Count; i++)
                    {
                        string uid = invisibleItems[i].Substring(0, invisibleItems[i].IndexOf("-") - 1);
                        new InvisibleFieldWizard().AddRule(formUID, uid, "", 0);
                    }
                }
                else
                {
                    // For a single item, the "COR_CUS_" prefix of 8 characters is skipped. For
                    // example, "COR_CUS_38 - Price" has its "-" at index 11, so Substring(8, 2)
                    // gives "38".
                    string uid = uniqueID.Substring(8, uniqueID.IndexOf("-") - 9);
                    new InvisibleFieldWizard().AddRule(this.formUID, uid, "", 0);
                }

            }
            catch (Exception ex)
            {
                ModuleUtils.Log(ex);
                // Besides logging, the failure is written to the status bar, because this handler
                // runs directly from a user's menu click.
                StatusBar.WriteError("Error while trying to make fields visible: " + ex.Message);
            }
            finally
            {
                eventVal.ExecuteSAPAction = false;
            }
        }

    }
}
