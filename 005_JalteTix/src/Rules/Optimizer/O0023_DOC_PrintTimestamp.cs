/*
 * Describes an optimizer rule for every localisation through fixed property overrides that the
 * OptimizerRule base reads. It targets the single form type "DocSalesOrder" and reacts to the raw
 * event code -5 after the event. The expression kind is C# and the action changes values, with no
 * warning configured. Being registered under Default, it comes back from GetRules for any
 * requested localisation, ahead of localisation-specific rules.
 */
using JalteTix.Logic;
using JalteTix.Logic.FieldOptimizer;
using SAPbouiCOM;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework;
using SwissAddonFramework.Language;
using System.Collections.Generic;

namespace JalteTix.Rules.Optimizer
{
    internal class O0023_DOC_PrintTimestamp : OptimizerRule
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
            // One named form type, which the attachments rule also lists as the first of its
            // three.
            get { return "DocSalesOrder"; }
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
            // The getter returns -5 cast into BoEventTypes; the attachments rule returns the same
            // value.
            get { return (BoEventTypes)(-5); }
        }
        internal override bool BeforeEvent
        {
            // False selects the after-event phase, the same phase as the attachments rule.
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
                // The name is translated through LanguageManager under "EVVILIX".
                return LanguageManager.T("EVVILIX", "Add timestamp to UDF when printing order");
            }
        }
        internal override int Code
        {
            get { return 23; }
        }
        internal override RuleCategory Category
        {
            // Document category, shared with the attachments and Incoterms rules.
            get { return RuleCategory.Document; }
        }
        internal override List<RuleLocalisation> Localisations
        {
            // Default only, so the rule is stored once in the Default list and never in a
            // localisation-specific one.
            get { return new List<RuleLocalisation>() { RuleLocalisation.Default}; }
        }
        internal override string FunctionFileName
        {
            get { return "O0023_DOC_PrintTimestamp.txt"; }
        }
    }
}
