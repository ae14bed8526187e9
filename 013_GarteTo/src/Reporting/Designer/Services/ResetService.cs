/*
 * Asks the user to confirm, then resets font, fill, text fill, border and text alignment on the
 * current selection as one composite command registered with the designer.
 */
using GarteTo.Framework.Localization;
using System.Windows.Forms;
using GarteTo.Reporting.CommandModel;
using GarteTo.Reporting.DOM;

namespace GarteTo.Reporting.Designer.Services
{
    internal class ResetService
    {
        /// <summary>
        /// Method to reset common settings FONT, BORDER, FILL, TEXT_FILL
        /// </summary>
        /// <param name="Designer">Reference to ReportDesigner</param>
        public void ResetStyleApply(ReportDesigner Designer)
        {
            string strMessage = Language.CurrentLanguage.GetString("Reporting.Designer.DesignerForm", "ClearSettingsAndUseStyleSettingsMessage", "Clear all settings and use style settings?");
            
            if (MessageBox.Show(strMessage, Language.CurrentLanguage.GetString("Reporting.Designer.DesignerForm", "ReportSharpShooterDesigner", "Report Sharp-Shooter Designer"),
                MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
            {
                // Collecting the five resets in one composite lets them be added to the designer
                // as a single command.
                CompositeCommand compositeCommand = new CompositeCommand();

                try
                {
                    compositeCommand.Commands.Add(Designer.ResetSelectionProperty("Font", typeof(GarteTo.Framework.Drawing.FontDescriptor)));
                    compositeCommand.Commands.Add(Designer.ResetSelectionProperty("Fill", typeof(GarteTo.Framework.Drawing.Fill)));
                    compositeCommand.Commands.Add(Designer.ResetSelectionProperty("TextFill", typeof(GarteTo.Framework.Drawing.Fill)));
                    compositeCommand.Commands.Add(Designer.ResetSelectionProperty("Border", typeof(GarteTo.Framework.Drawing.Border)));
                    compositeCommand.Commands.Add(Designer.ResetSelectionProperty("TextAlign", typeof(System.Drawing.ContentAlignment)));
                }
                catch
                {
                    // If any reset throws, the resets already collected are undone and nothing is
                    // registered with the designer.
                    compositeCommand.Undo();
                    return;
                }

                ((IReportDesignerService)Designer).AddCommand(compositeCommand);
                // Refreshes the designer so the reset values are shown.
                Designer.UpdateView();
            }
        }
    }
}
