/*
 * Declares a business-partner rule that runs C# code from O0012_BUP_PreventAddingSameBP.txt under
 * the VALIDATE action. It is tied to the before-event of pressing item 1 on form type 134 in Add
 * mode. Its form, item, event and mode equal those of the rule coded 11; only the code, the name
 * and the function file differ.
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
    class O0012_BUP_PreventAddingSameBP : OptimizerRule
    {
        internal override ExpressionType ExpressionType { get { return ExpressionType.CSCODE; } }

        internal override Action Action { get { return Action.VALIDATE; } }
        internal override bool DisplayWarning { get { return false; } }

        /// <summary>
        /// No warning text is given here, and no warning flag is set.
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
        /// Add restricts the rule to one form mode, whereas the regex rules use All.
        /// </summary>
        internal override ModeComponent.FormModes FormMode { get { return ModeComponent.FormModes.Add; } }

        internal override bool RefreshItem { get { return false; } }

        internal override string Name { get { return LanguageManager.T("EVVILIX", "Prevent adding the same BP several times"); } }
        /// <summary>
        /// Code 12 matches the number in the class name.
        /// </summary>
        internal override int Code { get { return 12; } }
        internal override Rule.RuleCategory Category { get { return Rule.RuleCategory.BusinessPartner; } }
        /// <summary>
        /// Localisations returns a new list holding only Default on each get.
        /// </summary>
        internal override List<Rule.RuleLocalisation> Localisations { get { return new List<Rule.RuleLocalisation> { Rule.RuleLocalisation.Default }; } }
        internal override bool IsActive { get { return false; } }

        internal override string FunctionFileName { get { return "O0012_BUP_PreventAddingSameBP.txt"; } }
    }
}
