/*
 * Declares a document-category optimizer rule that runs C# code from the file named by
 * FunctionFileName under the VALIDATE action. All values are constant overrides of OptimizerRule.
 * Nothing is stored; the only values built on each read are the localised name and a new
 * localisation list.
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
    class O0002_DOC_ShowBPInfo : OptimizerRule
    {
        internal override ExpressionType ExpressionType { get { return ExpressionType.CSCODE; } }

        internal override Action Action { get { return Action.VALIDATE; } }
        internal override bool DisplayWarning { get { return false; } }

        internal override string WarningText { get { return ""; } }
        internal override bool WarningBox { get { return false; } }
        internal override bool WarningStatus { get { return false; } }

        internal override bool IsActive { get { return false; } }

        internal override string FormTypeBasis { get { return ""; } }
        internal override string ItemUIDBasis { get { return ""; } }
        internal override string ColumnBasis { get { return ""; } }

        /// <summary>
        /// FormType is one comma-separated string of eleven form type numbers, and ItemUID lists
        /// two item ids the same way; any splitting of these strings happens outside this class.
        /// </summary>
        internal override string FormType { get { return "149,139,131,133,141,142,181,60092,65301,65309,182"; } }
        internal override string ItemUID { get { return "4,54"; } }
        internal override string Column { get { return ""; } }

        /// <summary>
        /// EventType is the raw negative value -2 rather than a named BoEventTypes member, combined
        /// with BeforeEvent false and FormMode All.
        /// </summary>
        internal override BoEventTypes EventType { get { return unchecked((BoEventTypes)(-2)); } }
        internal override bool BeforeEvent { get { return false; } }

        internal override ModeComponent.FormModes FormMode { get { return ModeComponent.FormModes.All; } }

        internal override bool RefreshItem { get { return false; } }

        internal override string Name { get { return LanguageManager.T("EVVILIX", "Show Business Partner Info"); } }
        internal override int Code { get { return 2; } }
        internal override Rule.RuleCategory Category { get { return Rule.RuleCategory.Document; } }
        /// <summary>
        /// Localisations builds a fresh one-element list holding Default on each get, so a caller
        /// that changes the list does not affect later reads.
        /// </summary>
        internal override List<Rule.RuleLocalisation> Localisations { get { return new List<Rule.RuleLocalisation> { Rule.RuleLocalisation.Default }; } }

        internal override string FunctionFileName { get { return "O0002_DOC_ShowBPInfo.txt"; } }
    }
}
