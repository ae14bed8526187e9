/*
 * Defines the inactive "Copy BP Data To Clipboard" business-partner button of CSCODE type.
 * FunctionButtonRule.DTO turns its fixed values into a FunctionButtonDTO together with code read
 * from an embedded file.
 */
using System;
using System.Collections.Generic;

namespace JalteTix.Rules.FunctionButton
{
    internal class F0012_BUP_CopyBPDataToClipboard : FunctionButtonRule
    {
        internal override String FunctionName
        {
            // The same translation key feeds Name.
            get { return SwissAddonFramework.Language.LanguageManager.T("EVVILIX", "Copy BP Data To Clipboard"); }
        }

        internal override Logic.FunctionButton.FunctionType Type
        {
            // Uses CSCODE, unlike the VBCODE and SHELL business-partner buttons.
            get { return Logic.FunctionButton.FunctionType.CSCODE; }
        }

        internal override String FormType
        {
            // FormType "134", as for the other BUP buttons.
            get { return "134"; }
        }

        internal override String PicturePath
        {
            get { return ""; }
        }

        internal override Boolean DisplayNoButton
        {
            get { return false; }
        }

        internal override int Position
        {
            get { return 0; }
        }

        internal override String Name
        {
            get
            {
                return SwissAddonFramework.Language.LanguageManager.T("EVVILIX", "Copy BP Data To Clipboard");
            }
        }

        internal override int Code
        {
            get
            {
                // Code 12 pads to four digits, so ToString gives "BUP:0012: " followed by the
                // translated name.
                return 12;
            }
        }

        internal override RuleCategory Category
        {
            get
            {
                return RuleCategory.BusinessPartner;
            }
        }

        internal override List<RuleLocalisation> Localisations
        {
            get
            {
                // Only the Default localisation applies.
                return new List<RuleLocalisation>() { RuleLocalisation.Default };
            }
        }

        internal override Boolean IsActive
        {
            get
            {
                // Always false, so the DTO is inactive.
                return false;
            }
        }

        /// <summary>
        /// Must match an embedded resource under JalteTix.Rules.Files, or reading FunctionCode
        /// throws.
        /// </summary>
        internal override string FunctionFileName
        {
            get { return "F0012_BUP_CopyBPDataToClipboard.txt"; }
        }
    }
}
