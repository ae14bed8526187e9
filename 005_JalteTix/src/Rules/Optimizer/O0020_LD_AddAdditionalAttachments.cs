/*
 * Sets up an optimizer rule for all localisations as a block of constant overrides that the
 * OptimizerRule base reads. It targets three form types given in one string and reacts to the raw
 * event code -5 after the event. Unlike the other rules here, its expression kind is VB, while its
 * action still changes values. Because it is registered under Default, GetRules includes it
 * whatever localisation is asked for.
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
    internal class O0020_LD_AddAdditionalAttachments : OptimizerRule
    {
        internal override ExpressionType ExpressionType
        {
            get
            {
                // VBCODE makes this the only rule among these files with a VB-type expression; all
                // the others return CSCODE.
                return ExpressionType.VBCODE;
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
            // Three form types are joined by commas with no spaces in one string; the print
            // timestamp rule uses the first of them on its own.
            get { return "DocSalesOrder,DocARInvoice,RENROLOR_EmailAtt"; }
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
            // The getter returns -5 cast into BoEventTypes; the print timestamp rule uses the same
            // value and phase.
            get { return (BoEventTypes)(-5); }
        }
        internal override bool BeforeEvent
        {
            // False runs the rule in the after-event phase.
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
                return LanguageManager.T("EVVILIX", "Add Additional Attachments");
            }
        }
        internal override int Code
        {
            get { return 20; }
        }
        internal override RuleCategory Category
        {
            // Document category, which it shares with the timestamp and Incoterms rules.
            get { return RuleCategory.Document; }
        }
        internal override List<RuleLocalisation> Localisations
        {
            // Default only, so this rule is added to the Default list that GetRules always returns
            // first.
            get { return new List<RuleLocalisation>() { RuleLocalisation.Default }; }
        }
        internal override string FunctionFileName
        {
            get { return "O0020_LD_AddAdditionalAttachments.txt"; }
        }
    }
}
