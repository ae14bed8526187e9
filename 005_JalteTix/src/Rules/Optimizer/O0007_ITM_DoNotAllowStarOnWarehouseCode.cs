/*
 * Declares an item-category validation rule for form type 62, fired on the before-event of
 * pressing item 1 with item 5 as the basis and checked by the inline regular expression in
 * FunctionCode. It has the same form type, trigger item and pattern as the warehouse name rule.
 * The differences are the basis item (5 instead of 6), the code and the name.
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
    class O0007_ITM_DoNotAllowStarOnWarehouseCode : OptimizerRule
    {
        internal override ExpressionType ExpressionType { get { return ExpressionType.REGEX; } }

        internal override Action Action { get { return Action.VALIDATE; } }
        internal override bool DisplayWarning { get { return false; } }

        internal override string WarningText { get { return LanguageManager.T("EVVILIX", "No values with * allowed."); } }
        internal override bool WarningBox { get { return false; } }
        internal override bool WarningStatus { get { return true; } }

        internal override string FormTypeBasis { get { return "62"; } }
        internal override string ItemUIDBasis { get { return "5"; } }
        internal override string ColumnBasis { get { return ""; } }

        /// <summary>
        /// These trigger values equal those of the rule coded 8, so both rules name the same form
        /// type and item.
        /// </summary>
        internal override string FormType { get { return "62"; } }
        internal override string ItemUID { get { return "1"; } }
        internal override string Column { get { return ""; } }

        internal override SAPbouiCOM.BoEventTypes EventType { get { return BoEventTypes.et_ITEM_PRESSED; } }
        internal override bool BeforeEvent { get { return true; } }

        internal override ModeComponent.FormModes FormMode { get { return ModeComponent.FormModes.All; } }

        internal override bool RefreshItem { get { return false; } }

        internal override string Name { get { return LanguageManager.T("EVVILIX", "Do not allow * in warehouse code"); } }
        /// <summary>
        /// Code 7 matches the number in the class name.
        /// </summary>
        internal override int Code { get { return 7; } }
        internal override Rule.RuleCategory Category { get { return Rule.RuleCategory.Item; } }
        internal override List<Rule.RuleLocalisation> Localisations { get { return new List<Rule.RuleLocalisation> { Rule.RuleLocalisation.Default }; } }
        internal override bool IsActive { get { return false; } }

        internal override string FunctionFileName { get { return ""; } }
        /// <summary>
        /// An empty value matches the first branch, and "WH01" matches the second. "WH*1" fails
        /// both, because [^\*]+ must cover the whole value between the anchors.
        /// </summary>
        internal override string FunctionCode { get { return "(^(\\d{0})?$)|^[^\\*]+$"; } }
    }
}
