/*
 * Describes a Brazil-only optimizer rule through fixed values that the OptimizerRule base reads,
 * with no logic of its own. It targets form type "134" with the raw event code -7 in the
 * before-event phase, and names no item or column. The expression kind is C# and the action
 * changes values, with no warning. RuleManager files it under Brazil only, and its trigger matches
 * the state rule's exactly.
 */
using JalteTix.Logic;
using JalteTix.Logic.FieldOptimizer;
using SAPbouiCOM;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework;
using System.Collections.Generic;

namespace JalteTix.Rules.Optimizer
{
    internal class O0025_BUP_ValidateCounty_Brazil : OptimizerRule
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
            // Shares form type "134" with the state, zip code, address lookup and tax ID rules.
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
            // -7 is cast straight into BoEventTypes; the state rule returns the same raw value.
            get { return (BoEventTypes)(-7); }
        }
        internal override bool BeforeEvent
        {
            // True places the rule in the before-event phase.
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
                return "Campo Obrigatório Municipio";
            }
        }
        internal override int Code
        {
            // 25 is the highest code among the optimizer rules that RuleManager registers.
            get { return 25; }
        }
        internal override RuleCategory Category
        {
            get { return RuleCategory.BusinessPartner; }
        }
        internal override List<RuleLocalisation> Localisations
        {
            // Only Brazil is listed, so GetRules(Default) never returns this rule.
            get { return new List<RuleLocalisation>() { RuleLocalisation.Brazil }; }
        }
        internal override string FunctionFileName
        {
            get { return "O0025_BUP_ValidateCounty_Brazil.txt"; }
        }
    }
}
