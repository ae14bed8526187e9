/*
 * Declares a business-partner validation rule whose check is an inline regular expression in
 * FunctionCode instead of a file, so FunctionFileName is empty. The rule is tied to the
 * before-event of pressing item 1 on form type 134. Its basis fields name item 7 on that same
 * form, so the trigger item and the basis item differ.
 */
using System;
using System.Collections.Generic;


using JalteTix.Logic.FieldOptimizer;
using SwissAddonFramework.Language;
using SwissAddonFramework;
using SwissAddonFramework.UI.Components;
using SAPbouiCOM;

using JalteTix;
using Action = JalteTix.Logic.FieldOptimizer.Action;

namespace JalteTix.Rules.Optimizer
{
    class O0004_BUP_DoNotAllowStar : OptimizerRule
    {
        internal override ExpressionType ExpressionType { get { return ExpressionType.REGEX; } }

        internal override Action Action { get { return Action.VALIDATE; } }
        internal override bool DisplayWarning { get { return false; } }

        /// <summary>
        /// The message is localised through LanguageManager.T. WarningStatus is true, while
        /// DisplayWarning and WarningBox are false.
        /// </summary>
        internal override string WarningText { get { return LanguageManager.T("EVVILIX", "No values with * allowed."); } }
        internal override bool WarningBox { get { return false; } }
        internal override bool WarningStatus { get { return true; } }

        internal override string FormTypeBasis { get { return "134"; } }
        internal override string ItemUIDBasis { get { return "7"; } }
        internal override string ColumnBasis { get { return ""; } }

        internal override string FormType { get { return "134"; } }
        internal override string ItemUID { get { return "1"; } }
        internal override string Column { get { return ""; } }

        internal override SAPbouiCOM.BoEventTypes EventType { get { return BoEventTypes.et_ITEM_PRESSED; } }
        internal override bool BeforeEvent { get { return true; } }

        internal override ModeComponent.FormModes FormMode { get { return ModeComponent.FormModes.All; } }

        internal override bool RefreshItem { get { return false; } }

        internal override string Name { get { return LanguageManager.T("EVVILIX", "Do not allow * in business partner name"); } }
        internal override int Code { get { return 4; } }
        internal override Rule.RuleCategory Category { get { return Rule.RuleCategory.BusinessPartner; } }
        internal override List<Rule.RuleLocalisation> Localisations { get { return new List<Rule.RuleLocalisation> { Rule.RuleLocalisation.Default }; } }
        internal override bool IsActive { get { return false; } }

        internal override string FunctionFileName { get { return ""; } }
        /// <summary>
        /// The first branch accepts only the empty string, because \d{0} matches nothing. The
        /// second branch accepts one or more characters with no asterisk. Example: "ABC Ltd" and ""
        /// match, "ABC*" matches neither.
        /// </summary>
        internal override string FunctionCode { get { return "(^(\\d{0})?$)|^[^\\*]+$"; } }
    }
}
