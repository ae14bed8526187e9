/*
 * Describes a Brazil-only optimizer rule through fixed property values read by the OptimizerRule
 * base. It targets form type "134" with the raw event code -7 in the before-event phase, and names
 * no item or column. The expression kind is C# and the action changes values, with every warning
 * setting off. RuleManager files it under Brazil alone, and its trigger matches the county rule
 * exactly.
 */
using JalteTix.Logic;
using JalteTix.Logic.FieldOptimizer;
using SAPbouiCOM;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework;
using System.Collections.Generic;

namespace JalteTix.Rules.Optimizer
{
    internal class O0019_BUP_ValidateState_Brazil : OptimizerRule
    {
        internal override ExpressionType ExpressionType
        {
            get
            {
                return ExpressionType.CSCODE;
            }
        }

        internal override JalteTix.Logic.FieldOptimizer.Action Action
        {
            get
            {
                return JalteTix.Logic.FieldOptimizer.Action.CHANGE_VALUES;
            }
        }

        internal override bool DisplayWarning
        {
            get { return false; }
        }
        internal override string WarningText
        {
            get { return ""; }
        }
        internal override bool WarningBox
        {
            get { return false; }
        }
        internal override bool WarningStatus
        {
            get { return false; }
        }
        internal override bool IsActive
        {
            get { return false; }
        }
        internal override string FormTypeBasis
        {
            get { return ""; }
        }
        internal override string ItemUIDBasis
        {
            get { return ""; }
        }
        internal override string ColumnBasis
        {
            get { return ""; }
        }
        internal override string FormType
        {
            // Shares form type "134" with the other Brazil business partner rules, so several
            // rules point at the same form.
            get { return "134"; }
        }
        internal override string ItemUID
        {
            get { return ""; }
        }
        internal override string Column
        {
            get { return ""; }
        }


        internal override BoEventTypes EventType
        {
            // -7 is cast straight into BoEventTypes instead of a named member; the county rule
            // returns the same value.
            get { return (BoEventTypes)(-7); }
        }
        internal override bool BeforeEvent
        {
            // True selects the before-event phase, the same phase as the county rule.
            get { return true; }
        }
        internal override ModeComponent.FormModes FormMode
        {
            get { return ModeComponent.FormModes.Undefined; }
        }
        internal override bool RefreshItem
        {
            get { return false; }
        }
        internal override string Name
        {
            get
            {
                return "Campo Obrigatório Estado";
            }
        }
        internal override int Code
        {
            // Code 19 matches the number in the class and file names.
            get { return 19; }
        }
        internal override RuleCategory Category
        {
            get { return RuleCategory.BusinessPartner; }
        }
        internal override List<RuleLocalisation> Localisations
        {
            // Only Brazil is listed, so GetRules returns this rule for Brazil and never for
            // Default alone.
            get { return new List<RuleLocalisation>() { RuleLocalisation.Brazil }; }
        }
        internal override string FunctionFileName
        {
            get { return "O0019_BUP_ValidateState_Brazil.txt"; }
        }
    }
}
