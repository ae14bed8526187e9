/*
 * Describes one field optimizer rule entirely through constant property overrides that the
 * OptimizerRule base and its callers read; no member holds logic or state. It declares a C#-type
 * expression whose action changes values, bound to form type "T0140002" and a raw negative event
 * code in the before-event phase. RuleManager.InitializeRules creates one instance of it. Because
 * Localisations yields only Default, GetRules returns this rule for every localisation.
 */
using JalteTix.Logic;
using JalteTix.Logic.FieldOptimizer;
using SAPbouiCOM;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework.Language;
using System.Collections.Generic;

namespace JalteTix.Rules.Optimizer
{
    internal class O0016_LD_CheckListData : OptimizerRule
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

        /// <summary>
        /// The four warning members are all false or empty, so this rule supplies no warning text.
        /// </summary>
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
        /// Returns false, yet RuleManager still registers the rule, and GetRules returns it without
        /// checking this flag.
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
            // Names a single form type, where the attachments and Incoterms rules pack several
            // into one comma-separated string.
            get { return "T0140002"; }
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
            // The getter returns -4 cast straight into BoEventTypes rather than a named member of
            // the enum.
            get { return (BoEventTypes)(-4); }
        }
        internal override bool BeforeEvent
        {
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
                // The name goes through LanguageManager under "EVVILIX", unlike the Brazil rules,
                // whose names are fixed Portuguese text.
                return LanguageManager.T("EVVILIX", "CheckList Datasource");
            }
        }
        internal override int Code
        {
            // 16 matches the number in the class and file names; codes 16 to 25 in these rule
            // classes are all different.
            get { return 16; }
        }
        internal override RuleCategory Category
        {
            get { return RuleCategory.General; }
        }
        internal override List<RuleLocalisation> Localisations
        {
            // Builds a new one-element list on each read; RegisterRule reads it once and files the
            // rule under Default.
            get { return new List<RuleLocalisation>() { RuleLocalisation.Default }; }
        }
        internal override string FunctionFileName
        {
            get { return "O0016_LD_CheckListData.txt"; }
        }
    }
}
