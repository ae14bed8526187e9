/*
 * Declares a Brazil-only optimizer rule purely through constant overrides of OptimizerRule. It
 * reacts to the validate event on form type "134" after the event. Among these rules it is the
 * only one that also names an item UID and a column. The expression kind is C# and the action
 * changes values, and no warning is configured. RuleManager registers it under the Brazil
 * localisation only.
 */
using JalteTix.Logic;
using JalteTix.Logic.FieldOptimizer;
using SAPbouiCOM;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework;
using System.Collections.Generic;

namespace JalteTix.Rules.Optimizer
{
    internal class O0018_BUP_LookupAddressFromZipCode_Brazil : OptimizerRule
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
            get { return "134"; }
        }
        internal override string ItemUID
        {
            // "178" is the only non-empty ItemUID among these rules; every other rule leaves it
            // empty.
            get { return "178"; }
        }
        internal override string Column
        {
            // Pairs with ItemUID so that the rule names a column inside that item as well as the
            // form type.
            get { return "5"; }
        }


        internal override BoEventTypes EventType
        {
            // et_VALIDATE is used only by this rule here; the other Brazil business partner rules
            // use form load or a raw negative code.
            get { return BoEventTypes.et_VALIDATE; }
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
                // A fixed Portuguese name, returned as is with no translation lookup.
                return "Buscar o endereço pelo CEPBuscar o endereço pelo CEP";
            }
        }
        internal override int Code
        {
            get { return 18; }
        }
        internal override RuleCategory Category
        {
            get { return RuleCategory.BusinessPartner; }
        }
        internal override List<RuleLocalisation> Localisations
        {
            // A single-entry list, so RegisterRule adds the rule to the Brazil list only.
            get { return new List<RuleLocalisation>() { RuleLocalisation.Brazil }; }
        }
        internal override string FunctionFileName
        {
            get { return "O0018_BUP_LookupAddressFromZipCode_Brazil.txt"; }
        }
    }
}
