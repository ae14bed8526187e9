/*
 * Declares an item-category validation rule that checks a value with the inline regular expression
 * in FunctionCode and leaves FunctionFileName empty. It hooks the before-event of pressing item 1
 * on form type 150. Its basis fields point at item 7 of the same form, so the trigger item and the
 * basis item differ.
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
    class O0005_ITM_DoNotAllowStarOnItem : OptimizerRule
    {
        internal override ExpressionType ExpressionType { get { return ExpressionType.REGEX; } }

        internal override Action Action { get { return Action.VALIDATE; } }
        internal override bool DisplayWarning { get { return false; } }

        internal override string WarningText { get { return LanguageManager.T("EVVILIX", "No values with * allowed."); } }
        internal override bool WarningBox { get { return false; } }
        /// <summary>
        /// Of the warning flags, only WarningStatus is true, and the text is localised through
        /// LanguageManager.T.
        /// </summary>
        internal override bool WarningStatus { get { return true; } }

        internal override string FormTypeBasis { get { return "150"; } }
        internal override string ItemUIDBasis { get { return "7"; } }
        internal override string ColumnBasis { get { return ""; } }

        internal override string FormType { get { return "150"; } }
        internal override string ItemUID { get { return "1"; } }
        internal override string Column { get { return ""; } }

        internal override SAPbouiCOM.BoEventTypes EventType { get { return BoEventTypes.et_ITEM_PRESSED; } }
        internal override bool BeforeEvent { get { return true; } }

        internal override ModeComponent.FormModes FormMode { get { return ModeComponent.FormModes.All; } }

        internal override bool RefreshItem { get { return false; } }

        internal override string Name { get { return LanguageManager.T("EVVILIX", "Do not allow * in item name"); } }
        internal override int Code { get { return 5; } }
        internal override Rule.RuleCategory Category { get { return Rule.RuleCategory.Item; } }
        internal override List<Rule.RuleLocalisation> Localisations { get { return new List<Rule.RuleLocalisation> { Rule.RuleLocalisation.Default }; } }
        /// <summary>
        /// IsActive returns false, as it does in every rule in this set.
        /// </summary>
        internal override bool IsActive { get { return false; } }

        internal override string FunctionFileName { get { return ""; } }
        /// <summary>
        /// This is the same pattern as the business-partner star rule. Empty input matches the
        /// first branch, and any asterisk makes the second fail; for example "A-100" matches and
        /// "A*100" does not.
        /// </summary>
        internal override string FunctionCode { get { return "(^(\\d{0})?$)|^[^\\*]+$"; } }
    }
}
