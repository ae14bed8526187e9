/*
 * Builds the add-on's customize and administration menus in the SAP Business One client and sends
 * clicks on their entries to the matching forms. Creating a MenuView first clears earlier copies
 * of the entries, then loads the menu batch, attaches click handlers and finally adds the
 * right-click menu events. The handlers are attached after loading because RegisterMenuEvents
 * fetches each entry by its UID. Every click handler catches and logs any exception, and in its
 * finally block sets ExecuteSAPAction to false, whether or not the form opened. Two entries check
 * that the current user is a superuser before opening their form.
 */
using System;
using JalteTix.Data;
using JalteTix.Logic;
using SAPbobsCOM;
using SwissAddonFramework;
using SwissAddonFramework.Language;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework.UI.Dialogs;
using SwissAddonFramework.UI.EventHandling.MenuEvents;
using UserPermission = JalteTix.Logic.UserPermission;

namespace JalteTix.View
{
    /// <summary>
    /// Owns no state of its own: all menu entries are addressed through their string UIDs, so the
    /// UIDs in AddMenuItems, RegisterMenuEvents and RemoveMenu must stay in step.
    /// </summary>
    internal class MenuView
    {
        /// <summary>
        /// The order of steps matters: removal, then loading the batch, then handler registration,
        /// then the right-click events.
        /// </summary>
        public MenuView()
        {
            // Clears the two top-level popups and the two right-click entries, so the entries are
            // rebuilt from a cleared state rather than added to ones still present.
            RemoveMenu();
            MenuCreator.GetInstance().LoadBatchMenuItems();
            // Must follow LoadBatchMenuItems, since each MenuItem.GetFromUID call here expects its
            // entry to be present.
            RegisterMenuEvents();
            RightClickHandler.GetManager().AddRightClickMenuEvents();
        }

        /// <summary>
        /// Describes the menu tree as batch items: each BatchMenuItem names its own UID, then its
        /// parent's UID, its caption and its menu type. Parents must be added before their
        /// children, so the popups COR_CUS_M1, COR_CUS_ADM and COR_CUS_IE come before the entries
        /// that point to them.
        /// </summary>
        private void AddMenuItems()
        {
            MenuCreator oMC = MenuCreator.GetInstance();

            // The customize popup is the only entry that carries an image, taken from
            // Constants.PICTUREPATH.
            oMC.Add(new MenuCreator.BatchMenuItem("COR_CUS_M1", "43523", "zenterel customize", "",
                MenuItem.MenuType.mt_POPUP, Constants.PICTUREPATH));
            oMC.Add(new MenuCreator.BatchMenuItem("COR_CUS_ADM", "4864", "zenterel administration", "",
                MenuItem.MenuType.mt_POPUP, ""));

            // The wizard toggle is added only for users with full customize-forms permission. Its
            // caption is fixed when the item is built: a user whose setting has EnableWizard true
            // sees "Disable Wizard", and others see "Enable Wizard".
            if (UserPermission.CurrentUserHasFullCustomizeFormsPermission)
            {
                oMC.Add(new MenuCreator.BatchMenuItem("COR_CUS_EW", "COR_CUS_M1",
                    (UserSettingsDTO.GetUserSettings(B1Connector.GetB1Connector().Company.UserSignature.ToString())
                         .EnableWizard
                        ? LanguageManager.T("EVVILIX", "Disable Wizard")
                        : LanguageManager.T("EVVILIX", "Enable Wizard")), "", MenuItem.MenuType.mt_STRING, ""));
            }

            oMC.Add(new MenuCreator.BatchMenuItem("COR_CUS_FO", "COR_CUS_M1",
                LanguageManager.T("EVVILIX", "Field Optimizer"), "", MenuItem.MenuType.mt_STRING, ""));
            // Entries under the administration popup get a literal "customize - " prefix that is
            // not passed through LanguageManager; only the rest of the caption is translated.
            oMC.Add(new MenuCreator.BatchMenuItem("COR_CUS_FO2", "COR_CUS_ADM",
                "customize - " + LanguageManager.T("EVVILIX", "Field Optimizer"), "", MenuItem.MenuType.mt_STRING, ""));
            oMC.Add(new MenuCreator.BatchMenuItem("COR_CUS_IP", "COR_CUS_M1",
                LanguageManager.T("EVVILIX", "Item Placement"), "", MenuItem.MenuType.mt_STRING, ""));
            oMC.Add(new MenuCreator.BatchMenuItem("COR_CUS_FB", "COR_CUS_M1",
                LanguageManager.T("EVVILIX", "Function Button"), "", MenuItem.MenuType.mt_STRING, ""));
            oMC.Add(new MenuCreator.BatchMenuItem("COR_CUS_FB2", "COR_CUS_ADM",
                "customize - "+LanguageManager.T("EVVILIX", "Function Button"), "", MenuItem.MenuType.mt_STRING, ""));
            oMC.Add(new MenuCreator.BatchMenuItem("COR_CUS_NI", "COR_CUS_M1",
                LanguageManager.T("EVVILIX", "New Items"), "", MenuItem.MenuType.mt_STRING, ""));
            oMC.Add(new MenuCreator.BatchMenuItem("COR_CUS_NM", "COR_CUS_M1",
                LanguageManager.T("EVVILIX", "New Menu"), "", MenuItem.MenuType.mt_STRING, ""));
            oMC.Add(new MenuCreator.BatchMenuItem("COR_CUS_EF", "COR_CUS_M1",
                LanguageManager.T("EVVILIX", "Easy Functions"), "", MenuItem.MenuType.mt_STRING, ""));
            oMC.Add(new MenuCreator.BatchMenuItem("COR_CUS_RF", "COR_CUS_M1",
                LanguageManager.T("EVVILIX", "Easy Row Functions"), "", MenuItem.MenuType.mt_STRING, ""));
            oMC.Add(new MenuCreator.BatchMenuItem("COR_CUS_EC", "COR_CUS_M1",
                LanguageManager.T("EVVILIX", "Extended Code"), "", MenuItem.MenuType.mt_STRING, ""));
            // Import / Export is a popup rather than a string entry; the next three items use
            // COR_CUS_IE as their parent and appear inside it.
            oMC.Add(new MenuCreator.BatchMenuItem("COR_CUS_IE", "COR_CUS_M1",
                LanguageManager.T("EVVILIX", "Import / Export"), "", MenuItem.MenuType.mt_POPUP, ""));
            oMC.Add(new MenuCreator.BatchMenuItem("COR_CUS_EX", "COR_CUS_IE",
                LanguageManager.T("EVVILIX", "Export Rules"), "", MenuItem.MenuType.mt_STRING, ""));
            oMC.Add(new MenuCreator.BatchMenuItem("COR_CUS_IM", "COR_CUS_IE",
                LanguageManager.T("EVVILIX", "Import Rules"), "", MenuItem.MenuType.mt_STRING, ""));
            oMC.Add(new MenuCreator.BatchMenuItem("COR_CUS_IX", "COR_CUS_IE",
                LanguageManager.T("EVVILIX", "Import Excel rows to UDT"), "", MenuItem.MenuType.mt_STRING, ""));
            oMC.Add(new MenuCreator.BatchMenuItem("COR_CUS_SEARCH", "COR_CUS_ADM",
                "customize - " + LanguageManager.T("EVVILIX", "Find Rules"), "", MenuItem.MenuType.mt_STRING, ""));
            oMC.Add(new MenuCreator.BatchMenuItem("COR_CUS_GRD", "COR_CUS_M1",
                LanguageManager.T("EVVILIX", "Grid Configurator"), "", MenuItem.MenuType.mt_STRING, ""));
            oMC.Add(new MenuCreator.BatchMenuItem("COR_CUS_MDM", "COR_CUS_M1",
                LanguageManager.T("EVVILIX", "Master Data Management"), "", MenuItem.MenuType.mt_STRING, ""));
        }

        /// <summary>
        /// Binds one handler to each string entry. Entries of type popup get no handler.
        /// </summary>
        private void RegisterMenuEvents()
        {
            // Uses the same permission test as the one guarding the wizard entry, so COR_CUS_EW is
            // looked up only for users who can have that entry.
            if (UserPermission.CurrentUserHasFullCustomizeFormsPermission)
            {
                MenuItem oMnuEW = MenuItem.GetFromUID("COR_CUS_EW");
                oMnuEW.AddHandler_Click(MenuClicked_EnableWizard);
            }

            // A single variable is reused for each lookup; only the handler passed to
            // AddHandler_Click differs from pair to pair.
            MenuItem oMnuFO = MenuItem.GetFromUID("COR_CUS_FO");
            oMnuFO.AddHandler_Click(foMenuClicked);
            oMnuFO = MenuItem.GetFromUID("COR_CUS_FO2");
            oMnuFO.AddHandler_Click(fo2MenuClicked);
            oMnuFO = MenuItem.GetFromUID("COR_CUS_IP");
            oMnuFO.AddHandler_Click(ipMenuClicked);
            oMnuFO = MenuItem.GetFromUID("COR_CUS_FB");
            oMnuFO.AddHandler_Click(fbMenuClicked);
            oMnuFO = MenuItem.GetFromUID("COR_CUS_FB2");
            oMnuFO.AddHandler_Click(fb2MenuClicked);
            oMnuFO = MenuItem.GetFromUID("COR_CUS_NI");
            oMnuFO.AddHandler_Click(niMenuClicked);
            oMnuFO = MenuItem.GetFromUID("COR_CUS_NM");
            oMnuFO.AddHandler_Click(nmMenuClicked);
            oMnuFO = MenuItem.GetFromUID("COR_CUS_EC");
            oMnuFO.AddHandler_Click(ecMenuClicked);
            oMnuFO = MenuItem.GetFromUID("COR_CUS_EX");
            oMnuFO.AddHandler_Click(exportMenuClicked);
            oMnuFO = MenuItem.GetFromUID("COR_CUS_IM");
            oMnuFO.AddHandler_Click(importMenuClicked);
            oMnuFO = MenuItem.GetFromUID("COR_CUS_IX");
            oMnuFO.AddHandler_Click(importExcelToUDTClicked);
            oMnuFO = MenuItem.GetFromUID("COR_CUS_EF");
            oMnuFO.AddHandler_Click(efMenuClicked);
            oMnuFO = MenuItem.GetFromUID("COR_CUS_RF");
            oMnuFO.AddHandler_Click(rfMenuClicked);
            oMnuFO = MenuItem.GetFromUID("COR_CUS_SEARCH");
            oMnuFO.AddHandler_Click(searchClicked);
            oMnuFO = MenuItem.GetFromUID("COR_CUS_GRD");
            oMnuFO.AddHandler_Click(gridConfClicked);
            oMnuFO = MenuItem.GetFromUID("COR_CUS_MDM");
            oMnuFO.AddHandler_Click(mdmConfClicked);
        }

        /// <summary>
        /// Every click handler below shares one shape: open a form in try, log any exception
        /// through ModuleUtils.Log, and clear ExecuteSAPAction in finally.
        /// </summary>
        private void foMenuClicked(MenuClick eventVal)
        {
            try
            {
                OptimizerForm.GetOptimizerForm();
            }
            catch (Exception ex)
            {
                ModuleUtils.Log(ex);
            }
            finally
            {
                // Sitting in finally, this runs both after a successful open and after a logged
                // failure.
                eventVal.ExecuteSAPAction = false;
            }
        }

        private void fo2MenuClicked(MenuClick eventVal)
        {
            try
            {
                // A new OptimizerForm2 instance is created and shown on every click, whereas the
                // first optimizer entry goes through the static GetOptimizerForm call.
                OptimizerForm2 frm = new OptimizerForm2();
                frm.Show();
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

        private void ipMenuClicked(MenuClick eventVal)
        {
            try
            {
                PlacementForm2.GetObject();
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

        private void fbMenuClicked(MenuClick eventVal)
        {
            try
            {
                FunctionButtonForm.GetForm();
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

        private void fb2MenuClicked(MenuClick eventVal)
        {
            try
            {
                FunctionButtonForm2 frm = new FunctionButtonForm2();
                frm.Show();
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

        private void niMenuClicked(MenuClick eventVal)
        {
            try
            {
                NewItemForm2.GetForm();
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

        private void nmMenuClicked(MenuClick eventVal)
        {
            try
            {
                NewMenuForm.GetForm();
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

        private void ecMenuClicked(MenuClick eventVal)
        {
            try
            {
                ExtendedCodeForm.GetExtendedCodeForm();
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
        /// Flips the current user's wizard setting and relabels the menu entry to match. The
        /// settings are read by the company's UserSignature converted to a string. For example, if
        /// EnableWizard is true, a click stores false, saves it, and changes the caption to "Enable
        /// Wizard", the action the next click will perform.
        /// </summary>
        private void MenuClicked_EnableWizard(MenuClick eventVal)
        {
            try
            {
                UserSettingsDTO oUserSAO =
                    UserSettingsDTO.GetUserSettings(B1Connector.GetB1Connector().Company.UserSignature.ToString());
                if (oUserSAO.EnableWizard)
                {
                    oUserSAO.EnableWizard = false;
                    // The setting is saved before the caption changes, so if Save throws, the
                    // catch logs the exception and the caption keeps its old text.
                    oUserSAO.Save();
                    // eventVal.UniqueId is the UID of the clicked entry, so the caption change
                    // applies to the entry that raised the event.
                    MenuItem.GetFromUID(eventVal.UniqueId).Value = LanguageManager.T("EVVILIX", "Enable Wizard");
                    // The English text doubles as the key passed to LanguageManager.T for the
                    // translated status-bar message.
                    String Message = "The wizard is deactivated now. For reactivating the wizard please click the menu item again.";
                    StatusBar.WriteWarning(LanguageManager.T("EVVILIX", Message), StatusBar.MessageTime.Medium);
                }
                else
                {
                    oUserSAO.EnableWizard = true;
                    oUserSAO.Save();
                    MenuItem.GetFromUID(eventVal.UniqueId).Value = LanguageManager.T("EVVILIX", "Disable Wizard");
                    string message = "The wizard is activated now. For deactivating the wizard please click the menu item again.";
                    StatusBar.WriteWarning(LanguageManager.T("EVVILIX", message), StatusBar.MessageTime.Medium);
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

        private void exportMenuClicked(MenuClick eventVal)
        {
            try
            {
                ExportForm2.GetExportForm();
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

        private void importMenuClicked(MenuClick eventVal)
        {
            try
            {
                ImportForm.GetImportForm();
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
        /// Lets only superusers open the Excel-to-UDT import. The check reads the user record
        /// through the DI API Users object, keyed by the connector's UserId.
        /// </summary>
        private void importExcelToUDTClicked(MenuClick eventVal)
        {
            try
            {
                Users oUser = (Users)B1Connector.GetB1Connector().Company.GetBusinessObject(BoObjectTypes.oUsers);
                // Because && short-circuits, a failed GetByKey skips the Superuser check and falls
                // through to the refusal message.
                if (oUser.GetByKey(B1Connector.GetB1Connector().UserId) && oUser.Superuser == BoYesNoEnum.tYES)
                {
                    ImportExcelToUDTForm.GetImportExcelToUDTForm();
                }
                else
                {
                    // The refusal text is translated; the second argument supplies the caption of
                    // the message box's single button.
                    MessageBox.Show(
                        LanguageManager.T("EVVILIX",
                            "You do not have the rights to import from excel. Please ask your SAP super user."),
                        "OK");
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

        private void efMenuClicked(MenuClick eventVal)
        {
            try
            {
                EasyFunctionsForm oForm = new EasyFunctionsForm();
                // Easy Functions opens in Add mode, so the form starts ready for a new record
                // instead of showing an existing one.
                oForm.Show(SwissAddonFramework.UI.Components.ModeComponent.FormModes.Add);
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

        private void rfMenuClicked(MenuClick eventVal)
        {
            try
            {
                RowFunctionsForm oForm = new RowFunctionsForm();
                // Row Functions opens in Add mode as well.
                oForm.Show(SwissAddonFramework.UI.Components.ModeComponent.FormModes.Add);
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

        private void searchClicked(MenuClick eventVal)
        {
            try
            {
                RuleSearchForm form = new RuleSearchForm();
                form.Show();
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

        private void gridConfClicked(MenuClick eventVal)
        {
            try
            {
                GridConfigForm form = new GridConfigForm();
                form.Show();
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

        private void mdmConfClicked(MenuClick eventVal)
        {
            try
            {
                // The superuser test here goes through ModuleUtils.IsCurrentUserSuperUser, not
                // through the Users lookup used for the Excel import.
                if (ModuleUtils.IsCurrentUserSuperUser())
                {
                    var form = new MasterDataManagementForm();
                    form.Show();
                }
                else
                {
                    // This refusal message is passed as a fixed English string, without
                    // LanguageManager.
                    MessageBox.Show("You are not authorized to use this functionality (super users only).",
                        "OK");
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
        /// Public and static, so the entries can be removed without a MenuView instance. Each
        /// removal is guarded by an Exists check on the parent's SubMenus, so calling it when some
        /// or all entries are absent removes only those present and raises no error for the rest.
        /// </summary>
        public static void RemoveMenu()
        {
            // The parent is looked up by its UID, and COR_CUS_M1 is removed from that parent's
            // submenus. The administration popup below is handled the same way.
            if (MenuItem.GetFromUID("43523").SubMenus.Exists("COR_CUS_M1"))
            {
                MenuItem.GetFromUID("43523").SubMenus.Remove("COR_CUS_M1");
            }
            if (MenuItem.GetFromUID("4864").SubMenus.Exists("COR_CUS_ADM"))
            {
                MenuItem.GetFromUID("4864").SubMenus.Remove("COR_CUS_ADM");
            }
            // COR_CUS_RWF and COR_CUS_EWF (the right-click entries of the menu batch) are removed too.
            if (MenuItem.GetFromUID("1280").SubMenus.Exists("COR_CUS_RWF"))
            {
                MenuItem.GetFromUID("1280").SubMenus.Remove("COR_CUS_RWF");
            }
            if (MenuItem.GetFromUID("768").SubMenus.Exists("COR_CUS_EWF"))
            {
                MenuItem.GetFromUID("768").SubMenus.Remove("COR_CUS_EWF");
            }
        }
    }
}
