/*
 * Lets the user inspect or capture the position of items on open forms while wizard mode is on.
 * Once registered on the framework's global item event, a click shows the item's coordinates,
 * size, panes, type and tab order in the status bar. When built with a PlacementForm2, a
 * double-click appends a grid row describing the item, saves a new PlacementDTO and turns wizard
 * mode off. Each Register must be matched by one DeRegister.
 */
using JalteTix.Data;
using JalteTix.View;
using SAPbouiCOM;
using SwissAddonFramework;
using SwissAddonFramework.DI;
using SwissAddonFramework.UI.Components;
using System;
using System.Data.Common;
using Form = SwissAddonFramework.UI.Components.Form;
using Item = SwissAddonFramework.UI.Components.Item;

namespace JalteTix.Logic
{
    class ItemWizard
    {
        private ACustomizeForm form;
        /// <summary>
        /// Gibt an ob per Doppelklick ein Eintrag in der Grid vorgenommen werden soll
        /// </summary>
        private bool doubleClick;
        /// <summary>
        /// Both click handlers act only while this is true. HandleDoubleClick sets it back to false
        /// after capturing one item.
        /// </summary>
        private bool wizardMode;
        public bool WizardMode
        {
            get { return wizardMode; }
            set { wizardMode = value; }
        }

        /// <summary>
        /// Only this constructor enables double-click capture, and it keeps the form that captured
        /// rows go into.
        /// </summary>
        public ItemWizard(ACustomizeForm _form)
        {
            doubleClick = true;
            form = _form;
            this.WizardMode = false;
        }

        /// <summary>
        /// Without a form, doubleClick stays false, so HandleDoubleClick, which needs form, is
        /// never reached.
        /// </summary>
        public ItemWizard()
        {
            doubleClick = false;
            this.WizardMode = false;
        }

        public void Register()
        {
            // Registering twice adds the handler twice, so clicks are handled twice until
            // DeRegister has been called as often.
            SwissAddonFramework.Global.ItemEvent += ItemEventHandler;
        }

        public void DeRegister()
        {
            SwissAddonFramework.Global.ItemEvent -= ItemEventHandler;
        }

        private void ItemEventHandler(string formUID, ref ItemEvent pVal, ref bool BubbleEvent)
        {
            // Only the before-action phase is used, so each click is handled once rather than in
            // both phases.
            if (pVal.EventType == BoEventTypes.et_CLICK && WizardMode && pVal.BeforeAction)
                HandleClick(pVal);
            if (pVal.EventType == BoEventTypes.et_DOUBLE_CLICK && WizardMode && doubleClick && pVal.BeforeAction)
                HandleDoubleClick(pVal);
        }

        private void HandleClick(ItemEvent pval)
        {
            // Any failure, such as an item missing from the form, is caught and ignored, so a
            // click never raises an error from here.
            try
            {
                // Events without an ItemUID are ignored.
                if (!string.IsNullOrEmpty(pval.ItemUID))
                {
                    Form f = Form.GetFormFromUID(pval.FormUID);
                    Item clickedItem = f.Items[pval.ItemUID];
                    SwissAddonFramework.Messaging.StatusBar.WriteSucess(SwissAddonFramework.Language.LanguageManager.T("EVVILIX", "Coordinates") + " for item '" + pval.ItemUID + "':   Top:" + clickedItem.Top
                        + "   Left:" + clickedItem.Left + "   Width:" + clickedItem.Width + "   Height:" + clickedItem.Height
                        + "   FromPane:" + clickedItem.FromPane + "   ToPane:" + clickedItem.ToPane + "   Type:" + clickedItem.Type
                        + "   TabOrder:" + clickedItem.TabOrder
                        + "            " + SwissAddonFramework.Language.LanguageManager.T("EVVILIX", "To turn this information off, go to \"zenterel customize\" -> \"Item Placement\" and click on \"Wizard Off\""));
                }
            }
            catch (Exception ex) { }
        }

        private void HandleDoubleClick(ItemEvent pval)
        {
            // The form is fetched before the try so that the finally block can unfreeze it.
            Form itemForm = Form.GetFormFromUID(pval.FormUID);
            try
            {
                // Exact type check, so a subclass of PlacementForm2 is not handled.
                if (form.GetType() == typeof(PlacementForm2))
                {
                    PlacementForm2 form2 = (PlacementForm2)form;
                    // Freezing stops the form from redrawing while the row is filled in, and the
                    // finally block always unfreezes it.
                    itemForm.Freeze(true);
                    Item clickedItem = itemForm.Items[pval.ItemUID];
                    //Neue Zeile anlegen
                    form2.grid.DataTable.Rows.Add();
                    //DTO anlegen
                    PlacementDTO dto = new PlacementDTO();
                    // The DTO is saved and reloaded before any fields are set. Its Code, read
                    // after SetRow, keys both the grid row and dtoList.
                    dto.Save();
                    dto.Load();
                    //Daten in Zeilen schreiben
                    SetRow(clickedItem, pval.FormTypeEx, dto);
                    // SetRow wrote to row maxRowIndex. The post-increment stores Code in that same
                    // row and then advances the index for the next capture, so index 4 is filled
                    // and becomes 5.
                    form2.grid.SetValue("Code", form2.maxRowIndex++, dto.Code);
                    form2.dtoList.Add(dto.Code, dto);
                    form2.updateList.Add(dto);
                    // One double-click captures one item: wizard mode goes off and the button text
                    // is reset, so the user must turn the wizard on again.
                    this.WizardMode = false;
                    form2.buttonWizard.Value = SwissAddonFramework.Language.LanguageManager.T("EVVILIX", "Wizard On");
                    form2.form.Mode = SwissAddonFramework.UI.Components.ModeComponent.FormModes.Update;
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged, and no message reaches the user.
                ModuleUtils.Log(ex);
            }
            finally
            {
                itemForm.Freeze(false);
            }
        }

        /// <summary>
        /// Writes the item's values into grid row maxRowIndex and mirrors each one on the DTO. The
        /// grid stores Invisible and Disabled as 'Y' or 'N', the inverse of Visible and Enabled,
        /// while the DTO gets booleans. Coordinates and panes are stored as strings in both places.
        /// </summary>
        private void SetRow(Item item, string formType, PlacementDTO dto)
        {
            if (form.GetType() == typeof(PlacementForm2))
            {
                PlacementForm2 form2 = (PlacementForm2)form;
                form2.grid.SetValue("Active", form2.maxRowIndex, "Y");
                dto.IsActive = true;
                form2.grid.SetValue("FormType", form2.maxRowIndex, formType);
                dto.FormType = formType;
                form2.grid.SetValue("ItemUID", form2.maxRowIndex, item.UniqueID);
                dto.ItemUID = item.UniqueID;
                form2.grid.SetValue("Left", form2.maxRowIndex, item.Left.ToString());
                dto.Left = item.Left.ToString();
                form2.grid.SetValue("Top", form2.maxRowIndex, item.Top.ToString());
                dto.Top = item.Top.ToString();
                form2.grid.SetValue("Width", form2.maxRowIndex, item.Width.ToString());
                dto.Width = item.Width.ToString();
                form2.grid.SetValue("Height", form2.maxRowIndex, item.Height.ToString());
                dto.Height = item.Height.ToString();
                form2.grid.SetValue("From Pane", form2.maxRowIndex, item.FromPane.ToString());
                dto.From_pane = item.FromPane.ToString();
                form2.grid.SetValue("To Pane", form2.maxRowIndex, item.ToPane.ToString());
                dto.To_pane = item.ToPane.ToString();
                form2.grid.SetValue("Invisible", form2.maxRowIndex, item.Visible ? "N" : "Y");
                dto.Invisible = !item.Visible;
                form2.grid.SetValue("Disabled", form2.maxRowIndex, item.Enabled ? "N" : "Y");
                dto.Disabled = !item.Enabled;
            }
        }
    }
}
