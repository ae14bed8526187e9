/*
 * Declares a business-partner rule that runs C# code from O0011_BUP_IncreaseCardCode.txt under the
 * VALIDATE action. It is bound to the before-event of pressing item 1 on form type 134 and limited
 * to FormMode Add. It supplies no warning text and no basis fields of its own.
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
    class O0011_BUP_IncreaseCardCode : OptimizerRule
    {
        internal override ExpressionType ExpressionType { get { return ExpressionType.CSCODE; } }

        internal override Action Action { get { return Action.VALIDATE; } }
        internal override bool DisplayWarning { get { return false; } }

        /// <summary>
        /// The warning text is empty and all warning flags are false, so this class supplies no
        /// message.
        /// </summary>
        internal override string WarningText { get { return ""; } }
        internal override bool WarningBox { get { return false; } }
        internal override bool WarningStatus { get { return false; } }

        internal override string FormTypeBasis { get { return ""; } }
        internal override string ItemUIDBasis { get { return ""; } }
        internal override string ColumnBasis { get { return ""; } }

        internal override string FormType { get { return "134"; } }
        internal override string ItemUID { get { return "1"; } }
        internal override string Column { get { return ""; } }

        internal override BoEventTypes EventType { get { return BoEventTypes.et_ITEM_PRESSED; } }
        internal override bool BeforeEvent { get { return true; } }

        /// <summary>
        /// FormMode Add narrows the rule to a single form mode, unlike the All used by the regex
        /// validation rules; the rule coded 12 uses the same setting.
        /// </summary>
        internal override ModeComponent.FormModes FormMode { get { return ModeComponent.FormModes.Add; } }

        internal override bool RefreshItem { get { return false; } }

        internal override string Name { get { return LanguageManager.T("EVVILIX", "Increase card code"); } }
        internal override int Code { get { return 11; } }
        internal override Rule.RuleCategory Category { get { return Rule.RuleCategory.BusinessPartner; } }
        internal override List<Rule.RuleLocalisation> Localisations { get { return new List<Rule.RuleLocalisation> { Rule.RuleLocalisation.Default }; } }
        internal override bool IsActive { get { return false; } }

        /// <summary>
        /// The file name is the class name with .txt appended.
        /// </summary>
        internal override string FunctionFileName { get { return "O0011_BUP_IncreaseCardCode.txt"; } }
    }
}
