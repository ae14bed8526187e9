/*
 * Declares a Brazil-only optimizer rule through constant property overrides that the OptimizerRule
 * base consumes, with no logic of its own. It fires on form load of form type "134" after the
 * event and names no item or column. The expression kind is C# and the action changes values, with
 * no warning. RuleManager files it under Brazil only, and its trigger is the same as that of the
 * zip code format rule.
 */
using JalteTix.Logic;
using JalteTix.Logic.FieldOptimizer;
using SAPbouiCOM;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework;
using System.Collections.Generic;

namespace JalteTix.Rules.Optimizer
{
    internal class O0021_BUP_ValidateTaxId_Brazil : OptimizerRule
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
            // Form type, event and phase all match the zip code format rule, so both rules are
            // tied to the same load of form "134".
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
            // A named enum member, so no raw cast is needed here.
            get { return BoEventTypes.et_FORM_LOAD; }
        }
        internal override bool BeforeEvent
        {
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
                // Fixed Portuguese text, not passed through LanguageManager as the Default rules'
                // names are.
                return "Verificar preenchimento de Itentif. Fiscais no cadastro de PNs";
            }
        }
        internal override int Code
        {
            // 21 matches the number in the class and file names.
            get { return 21; }
        }
        internal override RuleCategory Category
        {
            get { return RuleCategory.BusinessPartner; }
        }
        internal override List<RuleLocalisation> Localisations
        {
            // A single Brazil entry keeps the rule out of the Default list.
            get { return new List<RuleLocalisation>() { RuleLocalisation.Brazil }; }
        }
        internal override string FunctionFileName
        {
            get { return "O0021_BUP_ValidateTaxId_Brazil.txt"; }
        }
    }
}
