/*
 * Defines a Brazil-only optimizer rule purely through constant values read by the OptimizerRule
 * base. It targets form type "150" on form load, after the event, and names no item or column. The
 * expression kind is C# and the action changes values, with no warning set. RuleManager registers
 * it under Brazil alone, so GetRules returns it only for that localisation.
 */
using JalteTix.Logic;
using JalteTix.Logic.FieldOptimizer;
using SAPbouiCOM;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework;
using System.Collections.Generic;

namespace JalteTix.Rules.Optimizer
{
    internal class O0022_ITM_ValidateNCM_Brazil : OptimizerRule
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
            // "150" appears in no other rule here, while the Brazil business partner rules use
            // "134".
            get { return "150"; }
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
            get { return BoEventTypes.et_FORM_LOAD; }
        }
        internal override bool BeforeEvent
        {
            // False means the rule runs after the form load.
            get { return false; }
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
                return "Validar NCM";
            }
        }
        internal override int Code
        {
            get { return 22; }
        }
        internal override RuleCategory Category
        {
            // The only rule among these files in the Item category.
            get { return RuleCategory.Item; }
        }
        internal override List<RuleLocalisation> Localisations
        {
            // Filing it under Brazil alone means a Default-only request never returns it.
            get { return new List<RuleLocalisation>() { RuleLocalisation.Brazil }; }
        }
        internal override string FunctionFileName
        {
            get { return "O0022_ITM_ValidateNCM_Brazil.txt"; }
        }
    }
}
