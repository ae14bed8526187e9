/*
 * Declares a service-category optimizer rule that runs VB code from O0003_SRV_ShowBPInfo.txt under
 * the CHANGE_VALUES action. It has the same display name as the document rule coded 2, but it
 * targets the single form type 60110 and the items 14 and 79. It also uses different script code
 * and a different action.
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
    class O0003_SRV_ShowBPInfo : OptimizerRule
    {
        internal override ExpressionType ExpressionType { get { return ExpressionType.VBCODE; } }
        internal override Action Action { get { return Action.CHANGE_VALUES; } }
        internal override bool DisplayWarning { get { return false; } }
        internal override string WarningText { get { return ""; } }
        internal override bool WarningBox { get { return false; } }
        internal override bool WarningStatus { get { return false; } }
        internal override bool IsActive { get { return false; } }
        internal override string FormTypeBasis { get { return ""; } }
        internal override string ItemUIDBasis { get { return ""; } }
        internal override string ColumnBasis { get { return ""; } }
        /// <summary>
        /// FormType holds one form number while ItemUID holds two ids separated by a comma, so
        /// either field can carry a list.
        /// </summary>
        internal override string FormType { get { return "60110"; } }
        internal override string ItemUID { get { return "14,79"; } }
        internal override string Column { get { return ""; } }
        /// <summary>
        /// The event is -2 cast to BoEventTypes rather than a named member, the same raw value the
        /// document variant uses.
        /// </summary>
        internal override BoEventTypes EventType { get { return unchecked((BoEventTypes)(-2)); } }
        internal override bool BeforeEvent { get { return false; } }
        internal override ModeComponent.FormModes FormMode { get { return ModeComponent.FormModes.All; } }
        internal override bool RefreshItem { get { return false; } }
        internal override string Name { get { return LanguageManager.T("EVVILIX", "Show Business Partner Info"); } }
        /// <summary>
        /// Code 3 matches the number in the class name, as in the sibling rules.
        /// </summary>
        internal override int Code { get { return 3; } }
        internal override Rule.RuleCategory Category { get { return Rule.RuleCategory.Service; } }
        internal override List<Rule.RuleLocalisation> Localisations { get { return new List<Rule.RuleLocalisation> { Rule.RuleLocalisation.Default }; } }
        internal override string FunctionFileName { get { return "O0003_SRV_ShowBPInfo.txt"; } }
    }
}
