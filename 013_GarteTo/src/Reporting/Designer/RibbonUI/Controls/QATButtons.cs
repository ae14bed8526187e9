/*
 * Builds quick access toolbar buttons for the designer's actions, keeps them keyed by action name,
 * and saves the visible ones as a comma-separated list of names. Each button is bound to its
 * action, found by name among the designer's actions or, failing that, by item. Undo, Redo,
 * CheckScript and Preview start visible and are the defaults when the settings are null. Running
 * DocumentProperties also runs ShowProperties.
 */
namespace GarteTo.Reporting.Designer.RibbonUI.Controls
{
    using ComponentFactory.Krypton.Ribbon;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Text;
    
    internal class QATButtons
    {
        private ReportDesigner _designer;
        /// <summary>
        /// Keyed by action name; a name gets an entry only when its action was found.
        /// </summary>
        private Dictionary<string, KryptonRibbonQATButton> _buttons = new Dictionary<string, KryptonRibbonQATButton>();
        #region Properties coolection
        public Dictionary<string, KryptonRibbonQATButton> Buttons
        {
            get
            {
                return _buttons;
            }
        }
        #endregion
        #region Constructor
        public QATButtons(ReportDesigner designer)
        {
            _designer = designer;
            #region add QAT buttons

            #region file menu
            AddQATButton("NewDocument", RibbonResources.DocumentNew16);
            AddQATButton("Save", RibbonResources.DocumentSave16);
            AddQATButton("Open", RibbonResources.DocumentOpen16);

            #endregion

            #region edit menu
            AddQATButton("Undo", RibbonResources.EditUndo16);
            AddQATButton("Redo", RibbonResources.EditRedo16);
            #endregion

            #region tools menu
            AddQATButton("Preview", RibbonResources.DocumentPreview16);
            AddQATButton("CheckScript", RibbonResources.ScriptCheck16);
            AddQATButton("SelectLanguage", RibbonResources.SelectLanguage16);
            AddQATButton("ResetStyleToDefaults", RibbonResources.FontClearFormat16);
            #endregion

            #region view menu
            AddQATButton("ActualSize", RibbonResources.ZoomActualSize16);
            AddQATButton("PageWidth", RibbonResources.ZoomFitToPageWidth16);
            AddQATButton("WholePage", RibbonResources.ZoomFitToWholePage16);
            AddQATButton("ShowGrid", RibbonResources.ShowShowGrid16);
            AddQATButton("SnapToGrid", RibbonResources.ShowSnapToGrid16);
            AddQATButton("ShowRulers", RibbonResources.ShowRuler16);
            AddQATButton("ShowObjectBounds", RibbonResources.ShowBounds16);
            AddQATButton("LayoutBands", RibbonResources.AutoLayoutBands16);
            #endregion

            #region format menu
            // DocumentProperties reuses the new-document image.
            AddQATButton("DocumentProperties", RibbonResources.DocumentNew16);
            AddQATButton("ShowAlignForm", RibbonResources.Alignment16);
            AddQATButton("FontDialog", RibbonResources.FontTextColor16);
            AddQATButton("MarginsDialog", RibbonResources.BorderMargins16);
            AddQATButton("BorderDialog", RibbonResources.BorderAll16);
            AddQATButton("FillDialog", RibbonResources.BorderFill16);
            AddQATButton("TextFillDialog", RibbonResources.TextFill16);
            AddQATButton("TextFormatDialog", RibbonResources.FormatPercent16);
            #endregion

            #region panels menu
            AddQATButton("ShowDocumentTree", RibbonResources.WindowsDocumentTree16);
            AddQATButton("ShowDataSource", RibbonResources.WindowsDatasSource16);
            AddQATButton("ShowErrorList", RibbonResources.WindowsErrorList16);
            AddQATButton("ShowProperties", RibbonResources.WindowsProperties16);
            AddQATButton("ShowStyleSheetEditor", RibbonResources.StyleEditor16);
            #endregion

            #endregion

            // All buttons are hidden before the default four are shown; these lookups require the
            // Undo, Redo, CheckScript and Preview actions to exist.
            HideAllQATButtons();
            _buttons["Undo"].Visible = true;
            _buttons["Redo"].Visible = true;
            _buttons["CheckScript"].Visible = true;
            _buttons["Preview"].Visible = true;

            // The hookup is skipped when the designer has no DocumentProperties action.
            Windows.Forms.Action action = _designer.Actions["DocumentProperties"];
            if (action != null)
                action.Execute += new EventHandler(action_Execute);
        }

        void action_Execute(object sender, EventArgs e)
        {
            Windows.Forms.Action action = _designer.Actions["ShowProperties"];
            if (action != null)
                action.ExecuteAction();
        }

        #endregion
        #region Private methods

        void action_Executing(object sender, Windows.Forms.ExecutingEventArgs e)
        {
        }

        private void AddQATButton(string actionName, Image imageSmall)
        {
            KryptonRibbonQATButton button = new KryptonRibbonQATButton();
            var action = _designer.Actions[actionName];
            // The lookup by item is used only when the lookup by name finds nothing; the cast
            // gives null for any item that is not a ReportAction.
            Actions.ReportAction reportAction = _designer.ActionByItem[actionName] as Actions.ReportAction;
            if (action == null && reportAction != null)
                action = reportAction;

            if (action != null)
            {
                action.Bind(new ActionBinds.KryptonRibbonQATButtonActionBind(button));
                
                if (imageSmall != null)
                    button.Image = imageSmall;
                
                // Add throws on a repeated name, so each action name may be passed only once.
                _buttons.Add(actionName, button);
            }
        }

        private void HideAllQATButtons()
        {
            foreach (var item in _buttons)
                item.Value.Visible = false;
        }
        #endregion
        #region Public Methods

        /// <summary>
        /// Visible names are joined with commas in the dictionary's enumeration order and the
        /// trailing comma is dropped. For example, only Undo and Preview visible gives those two
        /// names with one comma between them, and no visible buttons give an empty string.
        /// </summary>
        public string SaveSettins()
        {
            StringBuilder sb = new StringBuilder();
            foreach (var item in _buttons)
            {
                if (item.Value.Visible)
                {
                    sb.Append(item.Key);
                    sb.Append(",");
                }
            }

            if (sb.Length > 0)
                sb.Remove(sb.Length - 1, 1);

            return sb.ToString();
        }

        /// <summary>
        /// Null settings restore the four default buttons, while an empty string leaves every
        /// button hidden. Unknown names and empty entries are ignored; for example, "Save,,Bogus"
        /// shows only Save.
        /// </summary>
        public void LoadSettings(string settings)
        {
            HideAllQATButtons();

            if (settings != null)
            {
                if (!string.IsNullOrEmpty(settings))
                {
                    string[] items = settings.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    for (int i = 0; i < items.Length; i++)
                    {
                        KryptonRibbonQATButton b;
                        if (_buttons.TryGetValue(items[i], out b))
                        {
                            b.Visible = true;
                        }
                    }
                }
            }
            else
            {
                _buttons["Undo"].Visible = true;
                _buttons["Redo"].Visible = true;
                _buttons["CheckScript"].Visible = true;
                _buttons["Preview"].Visible = true;
            }
        }
        #endregion
    }
}
