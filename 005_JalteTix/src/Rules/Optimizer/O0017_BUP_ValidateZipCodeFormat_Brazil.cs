/*
 * Defines a Brazil-only optimizer rule as a set of constant values for the OptimizerRule base to
 * read. It targets form type "134" on the form load event, after the event, with no item or column
 * named. The expression kind is C# and the action changes values, with no warning set up.
 * RuleManager files it under Brazil alone, so GetRules returns it only when Brazil is requested.
 */
using JalteTix.Logic;
using JalteTix.Logic.FieldOptimizer;
using SAPbouiCOM;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework;
using System.Collections.Generic;

namespace JalteTix.Rules.Optimizer
{
    internal class O0017_BUP_ValidateZipCodeFormat_Brazil:OptimizerRule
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
        /// <summary>
        /// False here, though the rule is still created and registered when RuleManager starts.
        /// </summary>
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
            // A named SAPbouiCOM event, unlike the raw negative casts used by the state and county
            // rules.
            get { return BoEventTypes.et_FORM_LOAD; }
        }
        internal override bool BeforeEvent
        {
            // False puts the rule in the after-event phase of the form load.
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
                // Fixed Portuguese text that does not go through LanguageManager.
                return "Validar Formato do CEP";
            }
        }
        internal override int Code
        {
            get { return 17; }
        }
        internal override RuleCategory Category
        {
            get { return RuleCategory.BusinessPartner; }
        }
        internal override List<RuleLocalisation> Localisations
        {
            // Listing only Brazil keeps the rule out of the Default list, so GetRules(Default)
            // leaves it out.
            get { return new List<RuleLocalisation>() { RuleLocalisation.Brazil }; }
        }
        internal override string FunctionFileName
        {
            get { return "O0017_BUP_ValidateZipCodeFormat_Brazil.txt"; }
        }
    }
}
