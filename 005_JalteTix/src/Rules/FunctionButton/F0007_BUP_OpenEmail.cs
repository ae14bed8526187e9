/*
 * Sets up the inactive "Open new email" business-partner button of SHELL type.
 * FunctionButtonRule.DTO copies these constants into a FunctionButtonDTO, with the button code
 * taken from an embedded text file.
 */
using System;
using System.Collections.Generic;

namespace JalteTix.Rules.FunctionButton
{
    internal class F0007_BUP_OpenEmail : FunctionButtonRule
    {
        internal override String FunctionName
        {
            // Both FunctionName and Name translate the same key in the "EVVILIX" group.
            get { return SwissAddonFramework.Language.LanguageManager.T("EVVILIX", "Open new email"); }
        }

        internal override Logic.FunctionButton.FunctionType Type
        {
            // Uses the SHELL type, unlike the VBCODE and CSCODE rules beside it.
            get { return Logic.FunctionButton.FunctionType.SHELL; }
        }

        internal override String FormType
        {
            // FormType "134" goes into the DTO as given.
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
                return SwissAddonFramework.Language.LanguageManager.T("EVVILIX", "Open new email");
            }
        }

        internal override int Code
        {
            get
            {
                // Code 7 under BusinessPartner makes ToString produce "BUP:0007: " and the
                // translated name.
                return 7;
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
                // Lists just the Default localisation.
                return new List<RuleLocalisation>() { RuleLocalisation.Default };
            }
        }

        internal override Boolean IsActive
        {
            get
            {
                // Always false; the DTO's IsActive copies it.
                return false;
            }
        }

        /// <summary>
        /// Must match an embedded resource under JalteTix.Rules.Files, or reading FunctionCode
        /// throws.
        /// </summary>
        internal override string FunctionFileName
        {
            get { return "F0007_BUP_OpenEmail.txt"; }
        }
    }
}
