/*
 * Declares a business-partner validation rule that checks a value against an email-shaped regular
 * expression returned by FunctionCode, with no function file. It fires on the before-event of
 * pressing item 1 on form type 134. It names item 60 on that form as its basis.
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
    class O0009_BUP_ValidateEmail : OptimizerRule
    {
        internal override ExpressionType ExpressionType { get { return ExpressionType.REGEX; } }

        internal override Action Action { get { return Action.VALIDATE; } }
        internal override bool DisplayWarning { get { return false; } }

        /// <summary>
        /// The text is localised through LanguageManager.T, and of the warning flags only
        /// WarningStatus is true.
        /// </summary>
        internal override string WarningText { get { return LanguageManager.T("EVVILIX", "No valid email address."); } }
        internal override bool WarningBox { get { return false; } }
        internal override bool WarningStatus { get { return true; } }

        internal override string FormTypeBasis { get { return "134"; } }
        internal override string ItemUIDBasis { get { return "60"; } }
        internal override string ColumnBasis { get { return ""; } }

        internal override string FormType { get { return "134"; } }
        internal override string ItemUID { get { return "1"; } }
        internal override string Column { get { return ""; } }

        internal override SAPbouiCOM.BoEventTypes EventType { get { return BoEventTypes.et_ITEM_PRESSED; } }
        internal override bool BeforeEvent { get { return true; } }

        internal override ModeComponent.FormModes FormMode { get { return ModeComponent.FormModes.All; } }

        internal override bool RefreshItem { get { return false; } }

        internal override string Name { get { return LanguageManager.T("EVVILIX", "Validate email address on business partner"); } }
        internal override int Code { get { return 9; } }
        internal override Rule.RuleCategory Category { get { return Rule.RuleCategory.BusinessPartner; } }
        internal override List<Rule.RuleLocalisation> Localisations { get { return new List<Rule.RuleLocalisation> { Rule.RuleLocalisation.Default }; } }
        internal override bool IsActive { get { return false; } }

        internal override string FunctionFileName { get { return ""; } }
        internal override string FunctionCode { get { return "(^(\\d{0})?$)|^\\w+([-+.']\\w+)*@\\w+([-.]\\w+)*\\.\\w+([-.]\\w+)*$"; } }
    }
}
