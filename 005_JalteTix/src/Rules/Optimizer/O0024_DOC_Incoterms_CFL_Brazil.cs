/*
 * Sets up a Brazil-only optimizer rule as constant overrides that the OptimizerRule base reads. It
 * applies to nine form types packed into one string and fires on form load, after the event, with
 * no item or column named. The expression kind is C# and the action changes values, with every
 * warning setting off. RuleManager registers it under Brazil alone.
 */
using JalteTix.Logic;
using JalteTix.Logic.FieldOptimizer;
using SAPbouiCOM;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework;
using System.Collections.Generic;

namespace JalteTix.Rules.Optimizer
{
    internal class O0024_DOC_Incoterms_CFL_Brazil : OptimizerRule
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
            // Nine form types are joined by commas without spaces, the longest such list among
            // these rules.
            get { return "139,149,140,180,65300,133,60090,179,60091"; }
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
            // Form load, after the event, the same trigger that the zip code, tax ID and NCM rules
            // use.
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
                // A fixed name with no LanguageManager lookup.
                return "Choosefromlist Incoterms";
            }
        }
        internal override int Code
        {
            get { return 24; }
        }
        internal override RuleCategory Category
        {
            // The only Brazil rule here in the Document category; the rest are business partner or
            // item rules.
            get { return RuleCategory.Document; }
        }
        internal override List<RuleLocalisation> Localisations
        {
            // One Brazil entry, so RegisterRule adds the rule to that list alone.
            get { return new List<RuleLocalisation>() { RuleLocalisation.Brazil }; }
        }
        internal override string FunctionFileName
        {
            get { return "O0024_DOC_Incoterms_CFL_Brazil.txt"; }
        }
    }
}
