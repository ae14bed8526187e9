/*
 * Builds a new blank report template: a document set to throw on invalid render length, holding
 * one page, both named from localized strings. ShowDialog asks nothing and accepts at once, so the
 * result comes wholly from InternalBuildTemplate.
 */
using System;

using System.Text;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using System.Drawing.Design;

using GarteTo.Reporting.DOM;
using GarteTo.Reporting.Designer;
using GarteTo.Reporting.Rendering;
using GarteTo.Framework.Localization;

namespace GarteTo.Reporting.Wizards
{
    /// <summary>
    /// Wizard, which provides creation of blank report maket
    /// </summary>
    [WizardName("Blank Report")]
    public class BlankReportWizard : WizardBase
    {
        public override DialogResult ShowDialog(Form owner, IReportDesignerService rds)
        {
            // No form is shown and rds is not read; OK is returned every time.
            return DialogResult.OK;
        }

        public override string ToString()
        {
            return Language.CurrentLanguage.GetString("Reporting.Wizards",
                "BlankReport", "Blank report");
        }

        protected override Document InternalBuildTemplate()
        {
            Document doc = new Document();
            //Устанавливаем значения по умолчанию
            doc.InvalidRenderLength = InvalidRenderLength.ThrowException;
            //Создаем документ
            string name = Language.CurrentLanguage.GetString("Reporting.Controls",
                "Document", "Document");
            // Lower-cases just the first letter and appends 1, so a localized "Document" becomes
            // "document1".
            doc.Name = name.Substring(0, 1).ToLower() + name.Substring(1) + "1";
            //В документе создаем одну страницу
            Page page = new Page();
            name = Language.CurrentLanguage.GetString("Reporting.Controls",
                "Page", "Page");
            page.Name = name.Substring(0, 1).ToLower() + name.Substring(1) + "1";
            // The template holds exactly this one page.
            doc.Pages.Add(page);

            return doc;
        }
    }
}
