/*
 * Shows a configured GHGrid in a form created at run time, sized and titled from the grid's
 * GridConfig. The form is built once on the first Show, with a Select button and a second button
 * when write-back is enabled outside preview, or a single default button otherwise. Show then
 * loads the form hidden, places the grid, runs its query, aligns the buttons and raises the
 * load-completed event. Select writes the chosen rows back through the grid and closes the form.
 */
using System;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework.UI.EventHandling.ItemEvents;
using SwissAddonFramework.Utils;
using Item = SwissAddonFramework.UI.Components.Item;
using JalteTix.Logic;
using JalteTix.Logic.GridHandler;

namespace JalteTix.View
{
    internal class GridForm
    {
        private const int DefaultFormWidth = 500;
        private const int DefaultFormHeight = 300;

        private const string DefaultFormType = "RENROLOR_CUSTOM_GRDR";

        private GHGrid ghgrid;
        private GridConfig Config { get { return this.ghgrid.Config; } }

        private SwissAddonFramework.UI.Components.Form form;

        private Button btnOK;
        private Button btnCancel;
        private Button btnSelect;

        /// <summary>
        /// Changing this after the first Show has no effect, because the form and its buttons are
        /// reused.
        /// </summary>
        public bool Preview { get; set; }

        public GridForm(GHGrid ghgrid)
        {
            this.ghgrid = ghgrid;
            this.Preview = false;
        }

        public void Show()
        {
            // The form is built here so that the buttons follow the Preview value set before Show.
            if (this.form == null)
            {
                this.CreateForm();
            }

            // The form stays hidden while the grid is added, sized and filled.
            this.form.Visible = false;
            this.form.Load();

            // Add the GHGrid to this form
            this.ghgrid.AddToForm(this.form);

            this.ghgrid.Grid.Left = 5;
            this.ghgrid.Grid.Top = 5;
            // With the default 500 by 300 form the grid is 480 wide and 230 high at (5,5), leaving
            // the bottom strip for buttons at top 240.
            this.ghgrid.Grid.Width = this.form.Width - 20;
            this.ghgrid.Grid.Height = this.form.Height - 70;

            // Execute query
            this.ghgrid.ExecuteQuery();

            // Only the buttons created for the current mode exist, so each is moved only when
            // non-null.
            if (this.btnSelect != null)
            {
                this.btnSelect.Top = this.form.Height - 60;
            }

            if (this.btnCancel != null)
            {
                this.btnCancel.Top = this.form.Height - 60;
            }

            if (this.btnOK != null)
            {
                this.btnOK.Top = this.form.Height - 60;
            }

            this.form.Visible = true;
            // Uses the same unique ID that CreateForm registered before the form was created.
            RenvaTia.EventHandling.FormLoadCompletedEventDelay.Instance.RaiseFormLoadCompletedEvent(this.form.UniqueID);
        }

        public void Close()
        {
            if (this.form != null)
            {
                this.form.Close();
            }
        }

        private void CreateForm()
        {
            string formType = string.IsNullOrEmpty(Config.FormType) ? DefaultFormType : Config.FormType;

            string uniqueID = UniqueStringGenerator.Next();
            RenvaTia.EventHandling.FormLoadCompletedEventDelay.Instance.RegisterLoadingForm(uniqueID);

            this.form = Form.CreateNewForm(formType, uniqueID);
            this.form.Left = 200;
            this.form.Top = 200;
            // A configured width or height of 0 or less falls back to 500 or 300.
            this.form.Width = Config.FormWidth > 0 ? Config.FormWidth : GridForm.DefaultFormWidth;
            this.form.Height = Config.FormHeight > 0 ? Config.FormHeight : GridForm.DefaultFormHeight;
            this.form.Value = LayoutHelper.LD.ReplaceTextParam(Config.FormTitle);
            
            // The Select button and its handler exist only when write-back is enabled and this is
            // not a preview; otherwise the single button is added.
            if (Config.EnableWriteBack && !Preview)
            {
                this.btnSelect = Button.CreateNew("SEL");
                this.btnSelect.Left = 5;
                this.btnSelect.Top = this.form.Height - 60;
                this.btnSelect.Value = "Select";
                this.form.AddItem(this.btnSelect);
                this.btnSelect.AddHandler_ItemPressed(Form.FormModes.All, new ItemPressedEventHandler(this.SelectPressed));

                this.btnCancel = Button.CreateNew("2");
                this.btnCancel.Left = 80;
                this.btnCancel.Top = this.form.Height - 60;
                this.form.AddItem(this.btnCancel);

                this.form.DefButton = "SEL";
            }
            else
            {
                this.btnOK = Button.CreateNew("1");
                this.btnOK.Left = 5;
                this.btnOK.Top = this.form.Height - 60;
                this.form.AddItem(this.btnOK);

                this.form.DefButton = "1";
            }
        }

        private void SelectPressed(ItemPressed e)
        {
            try
            {
                this.ghgrid.WriteBackSelected();
                // The form closes only after the write-back succeeds; if it throws, the error is
                // logged and shown on the status bar and the form stays open.
                this.form.Close();
            }
            catch (Exception ex)
            {
                ModuleUtils.Log(ex);
                StatusBar.WriteError(ex.Message);
            }
        }
    }
}
