/*
 * Optimizer rule with action VALIDATE and a REGEX expression, unlike the code-based rules in this
 * document. It is tied to ITEM_PRESSED on item "1" of FormType "134", with BeforeEvent true, in
 * Add or Update mode. It also names a basis item, "394", on the same form type. Its warning text
 * is localized through LanguageManager.T and WarningStatus is true, while DisplayWarning and
 * WarningBox are false. OptimizerRule.DTO copies all these values, plus the inherited FunctionCode
 * as Expression, into a utility record. IsActive is false.
 */
using JalteTix.Logic.FieldOptimizer;
using SAPbouiCOM;
using SAPbouiCOM.Framework;
using SwissAddonFramework;
using SwissAddonFramework.Language;
using SwissAddonFramework.UI;
using static SwissAddonFramework.UI.Components.ModeComponent;
using System;
using System.Collections.Generic;

namespace JalteTix.Rules.Optimizer
{
    internal class O0010_BUP_ValidateWebsite : OptimizerRule
    {
        /// <summary>
        /// REGEX is used only by this rule in this document; the others use CSCODE or VBCODE.
        /// </summary>
        internal override ExpressionType ExpressionType
        {
            get
            {
                return ExpressionType.REGEX;
            }
        }

        /// <summary>
        /// VALIDATE here, while every other optimizer rule shown uses CHANGE_VALUES.
        /// </summary>
        internal override JalteTix.Logic.FieldOptimizer.Action Action
        {
            get
            {
                return JalteTix.Logic.FieldOptimizer.Action.VALIDATE;
            }
        }

        internal override bool DisplayWarning
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// The only optimizer rule shown whose WarningText is localized rather than an empty
        /// string.
        /// </summary>
        internal override string WarningText
        {
            get
            {
                return LanguageManager.T("EVVILIX", "No valid website url.");
            }
        }
        internal override bool WarningBox
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// true here, while DisplayWarning and WarningBox stay false; the other optimizer rules
        /// return false for all three.
        /// </summary>
        internal override bool WarningStatus { get { return true; } }

        internal override bool IsActive
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// The Basis members point at form "134", item "394". ColumnBasis is left as an empty
        /// string.
        /// </summary>
        internal override string FormTypeBasis
        {
            get
            {
                return "134";
            }
        }

        internal override string ItemUIDBasis
        {
            get
            {
                return "394";
            }
        }

        internal override string ColumnBasis
        {
            get
            {
                return "";
            }
        }

        /// <summary>
        /// The same form type as FormTypeBasis, but a different item ("1" rather than "394").
        /// </summary>
        internal override string FormType
        {
            get
            {
                return "134";
            }
        }

        internal override string ItemUID
        {
            get
            {
                return "1";
            }
        }

        internal override string Column
        {
            get
            {
                return "";
            }
        }

        internal override SAPbouiCOM.BoEventTypes EventType
        {
            get
            {
                return BoEventTypes.et_ITEM_PRESSED;
            }
        }

        /// <summary>
        /// true here, unlike every other optimizer rule in this document.
        /// </summary>
        internal override bool BeforeEvent
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// The two modes are combined with a bitwise OR, so one FormModes value carries both Add
        /// and Update.
        /// </summary>
        internal override FormModes FormMode
        {
            get
            {
                return (FormModes.Add | FormModes.Update);
            }
        }

        internal override bool RefreshItem
        {
            get
            {
                return false;
            }
        }

        internal override string Name
        {
            get
            {
                return LanguageManager.T("EVVILIX", "Validate website on business partner");
            }
        }
        /// <summary>
        /// Code 10 matches the O0010 prefix.
        /// </summary>
        internal override int Code
        {
            get
            {
                return 10;
            }
        }
        internal override Rule.RuleCategory Category
        {
            get
            {
                return Rule.RuleCategory.BusinessPartner;
            }
        }
        internal override List<Rule.RuleLocalisation> Localisations
        {
            get
            {
                // A new list is returned on each read.
                return new List<RuleLocalisation>(){
                    RuleLocalisation.Default
                };
            }
        }

        internal override string FunctionFileName
        {
            get
            {
                // The class name plus ".txt".
                return "O0010_BUP_ValidateWebsite.txt";
            }
        }
    }
}
