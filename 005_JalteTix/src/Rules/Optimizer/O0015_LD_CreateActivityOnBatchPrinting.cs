/*
 * Declares a business-partner rule that runs C# code from
 * O0015_LD_CreateActivityOnBatchPrinting.txt under the VALIDATE action. It names form type
 * T0000008 with no item or column, uses the raw event value -4 with FormMode Undefined, and sets
 * no warning. Its category is BusinessPartner, although the class name carries the LD tag.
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
    class O0015_LD_CreateActivityOnBatchPrinting : OptimizerRule
    {
        internal override ExpressionType ExpressionType { get { return ExpressionType.CSCODE; } }

        internal override Action Action { get { return Action.VALIDATE; } }
        internal override bool DisplayWarning { get { return false; } }

        internal override string WarningText { get { return ""; } }
        internal override bool WarningBox { get { return false; } }
        internal override bool WarningStatus { get { return false; } }

        internal override string FormTypeBasis { get { return ""; } }
        internal override string ItemUIDBasis { get { return ""; } }
        internal override string ColumnBasis { get { return ""; } }

        /// <summary>
        /// FormType is a non-numeric id, unlike the numeric form types of the other rules, and
        /// ItemUID is empty, so no item is named.
        /// </summary>
        internal override string FormType { get { return "T0000008"; } }
        internal override string ItemUID { get { return ""; } }
        internal override string Column { get { return ""; } }

        /// <summary>
        /// EventType is -4 cast to BoEventTypes, a value no other rule in this set uses, paired
        /// with BeforeEvent false.
        /// </summary>
        internal override BoEventTypes EventType { get { return unchecked((BoEventTypes)(-4)); } }
        internal override bool BeforeEvent { get { return false; } }

        internal override ModeComponent.FormModes FormMode { get { return ModeComponent.FormModes.Undefined; } }

        internal override bool RefreshItem { get { return false; } }

        internal override string Name { get { return LanguageManager.T("EVVILIX", "Create activity on Batch Printing"); } }
        /// <summary>
        /// Code 15 matches the number in the class name.
        /// </summary>
        internal override int Code { get { return 15; } }
        internal override Rule.RuleCategory Category { get { return Rule.RuleCategory.BusinessPartner; } }
        internal override List<Rule.RuleLocalisation> Localisations { get { return new List<Rule.RuleLocalisation> { Rule.RuleLocalisation.Default }; } }
        internal override bool IsActive { get { return false; } }

        internal override string FunctionFileName { get { return "O0015_LD_CreateActivityOnBatchPrinting.txt"; } }
    }
}
