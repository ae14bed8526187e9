/*
 * Declares an item-category validation rule for form type 62 that fires on the before-event of
 * pressing item 1 and takes item 6 as its basis, checking it with the inline regular expression in
 * FunctionCode. Apart from the basis item, the code and the name, its settings equal those of the
 * warehouse code rule.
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
    class O0008_ITM_DoNotAllowStarOnWarehouseName : OptimizerRule
    {
        internal override ExpressionType ExpressionType { get { return ExpressionType.REGEX; } }

        internal override Action Action { get { return Action.VALIDATE; } }
        internal override bool DisplayWarning { get { return false; } }

        internal override string WarningText { get { return LanguageManager.T("EVVILIX", "No values with * allowed."); } }
        internal override bool WarningBox { get { return false; } }
        /// <summary>
        /// WarningStatus is the only warning flag set to true; the text is shared with the other
        /// asterisk rules.
        /// </summary>
        internal override bool WarningStatus { get { return true; } }

        internal override string FormTypeBasis { get { return "62"; } }
        internal override string ItemUIDBasis { get { return "6"; } }
        internal override string ColumnBasis { get { return ""; } }

        internal override string FormType { get { return "62"; } }
        internal override string ItemUID { get { return "1"; } }
        internal override string Column { get { return ""; } }

        internal override SAPbouiCOM.BoEventTypes EventType { get { return BoEventTypes.et_ITEM_PRESSED; } }
        internal override bool BeforeEvent { get { return true; } }

        internal override ModeComponent.FormModes FormMode { get { return ModeComponent.FormModes.All; } }

        internal override bool RefreshItem { get { return false; } }

        internal override string Name { get { return LanguageManager.T("EVVILIX", "Do not allow * in warehouse name"); } }
        /// <summary>
        /// Code 8 matches the number in the class name.
        /// </summary>
        internal override int Code { get { return 8; } }
        internal override Rule.RuleCategory Category { get { return Rule.RuleCategory.Item; } }
        internal override List<Rule.RuleLocalisation> Localisations { get { return new List<Rule.RuleLocalisation> { Rule.RuleLocalisation.Default }; } }
        internal override bool IsActive { get { return false; } }

        internal override string FunctionFileName { get { return ""; } }
        /// <summary>
        /// Both branches are anchored with ^ and $. A value like "Main Store" matches, an empty
        /// value matches the first branch, and "Main*" matches neither.
        /// </summary>
        internal override string FunctionCode { get { return "(^(\\d{0})?$)|^[^\\*]+$"; } }
    }
}
