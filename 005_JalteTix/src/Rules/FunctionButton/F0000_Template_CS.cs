/*
 * Declares the inactive C# template function button: fixed settings that FunctionButtonRule.DTO
 * copies into a FunctionButtonDTO, with the button's code read from an embedded text file.
 */
using System;
using System.Collections.Generic;

namespace JalteTix.Rules.FunctionButton
{
    internal class F0000_Template_CS : FunctionButtonRule
    {
        internal override String FunctionName
        {
            get
            {
                // Translated on every read through the "EVVILIX" language group, using the same
                // key as Name.
                return SwissAddonFramework.Language.LanguageManager.T("EVVILIX", "TEMPLATE C# RULE");
            }
        }

        internal override Logic.FunctionButton.FunctionType Type
        {
            // Selects the CSCODE function type; the VB template differs only in this, its names,
            // its file and its Code.
            get { return Logic.FunctionButton.FunctionType.CSCODE; }
        }

        internal override String FormType
        {
            // Form type "150" is passed unchanged to the DTO's FormType.
            get { return "150"; }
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
                return SwissAddonFramework.Language.LanguageManager.T("EVVILIX", "TEMPLATE C# RULE");
            }
        }

        internal override int Code
        {
            get
            {
                // Code 1 with the Template category makes ToString give "[TEMPLATE]:0001: "
                // followed by the translated name.
                return 1;
            }
        }

        internal override RuleCategory Category
        {
            get
            {
                return RuleCategory.Template;
            }
        }

        internal override List<RuleLocalisation> Localisations
        {
            get
            {
                // Only the Default localisation is listed.
                return new List<RuleLocalisation>() { RuleLocalisation.Default };
            }
        }

        internal override Boolean IsActive
        {
            get
            {
                // Always false, so the generated DTO is inactive.
                return false;
            }
        }

        /// <summary>
        /// Must match an embedded resource under JalteTix.Rules.Files, or reading FunctionCode
        /// throws.
        /// </summary>
        internal override string FunctionFileName
        {
            get { return "F0000_Template_CS.txt"; }
        }
    }
}
