/*
 * Declares a general-category optimizer rule whose behaviour is VB code loaded from the text file
 * named by FunctionFileName, with CHANGE_VALUES as its action. Every member is a fixed override of
 * OptimizerRule, so the class holds no state and only supplies configuration. Form type, item,
 * column and their basis values are all empty strings, so this rule names no form element.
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
    class O0001_GEN_Wallpaper : OptimizerRule
    {
        internal override ExpressionType ExpressionType { get { return ExpressionType.VBCODE; } }

        internal override Action Action { get { return Action.CHANGE_VALUES; } }
        internal override bool DisplayWarning { get { return false; } }

        /// <summary>
        /// The warning text is empty and all three warning flags are false, so this class supplies
        /// no message of its own.
        /// </summary>
        internal override string WarningText { get { return ""; } }
        internal override bool WarningBox { get { return false; } }
        internal override bool WarningStatus { get { return false; } }

        internal override bool IsActive { get { return false; } }

        internal override string FormTypeBasis { get { return ""; } }
        internal override string ItemUIDBasis { get { return ""; } }
        internal override string ColumnBasis { get { return ""; } }

        internal override string FormType { get { return ""; } }
        internal override string ItemUID { get { return ""; } }
        internal override string Column { get { return ""; } }

        /// <summary>
        /// EventType is the raw value -3 cast to BoEventTypes instead of a named event member, and
        /// it is paired with FormMode Undefined below.
        /// </summary>
        internal override BoEventTypes EventType { get { return unchecked((BoEventTypes)(-3)); } }
        internal override bool BeforeEvent { get { return false; } }

        internal override ModeComponent.FormModes FormMode { get { return ModeComponent.FormModes.Undefined; } }

        internal override bool RefreshItem { get { return false; } }

        internal override string Name { get { return LanguageManager.T("EVVILIX", "Wallpaper"); } }
        internal override int Code { get { return 1; } }
        internal override Rule.RuleCategory Category { get { return Rule.RuleCategory.General; } }
        internal override List<Rule.RuleLocalisation> Localisations { get { return new List<Rule.RuleLocalisation> { Rule.RuleLocalisation.Default }; } }

        /// <summary>
        /// This file name leaves out the GEN part of the class name, while the other rules that use
        /// a function file name it exactly after their class.
        /// </summary>
        internal override string FunctionFileName { get { return "O0001_Wallpaper.txt"; } }
    }
}
