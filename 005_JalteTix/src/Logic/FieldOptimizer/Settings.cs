/*
 * Holds the configuration of one optimizer rule and exposes it through IRuleMetadata to the rule
 * types that execute it. Callers fill it in groups through the SetSettings methods: identity and
 * expression type, general behaviour and message flags, the base location, the trigger location
 * and event, and the expression text. The base fields name where RegEx reads values outside
 * validate events and where SQL writes its result. The trigger fields name where the rule fires,
 * and a leading "-" in a form type selects the UDF side form. Nothing checks that every group was
 * set, so any string from a group that was never set stays null.
 */
using System;
using SwissAddonFramework.UI.Components;
using SAPbouiCOM;
using SwissAddonFramework.Language;

namespace JalteTix.Logic.FieldOptimizer
{
    class Settings : IRuleMetadata
    {
        private string key;
        private string ruleName;
        private ExpressionType exType;
        private Action action;
        private bool warning;
        private string warningText;

        private bool warningBox;
        private bool warningStatus;
        private bool errorBox;
        private bool errorStatus;

        private bool active;

        private string formTypeBase;
        private string itemUIDBase;
        private string columnBase;

        private string formType;
        private string itemUID;
        private string column;

        //TriggerInfo
        private SAPbouiCOM.BoEventTypes eventType;
        private bool before;
        private ModeComponent.FormModes formMode;

        private string expression;
        private bool refresh;

        private string permission;

        public void SetSettings(string key,ExpressionType exType) {
            this.Key = key;
            this.ExpressionType = exType;
        }

        public void SetSettingsGeneral(string ruleName, Action action, bool warning, string warningText,
                    bool warningBox, bool warningStatus, bool errorBox, bool errorStatus, bool active) {
            this.RuleName = ruleName;
            this.Action = action;
            this.Warning = warning;
            this.WarningText = warningText;

            this.WarningBox = warningBox;
            this.WarningStatus = warningStatus;
            this.ErrorBox = errorBox;
            this.ErrorStatus = errorStatus;

            this.Active = active;
        }

        public void SetSettingsBase(string formTypeBase, string itemUIDBase, string columnBase) {
            this.FormTypeBase = formTypeBase;
            this.ItemUIDBase = itemUIDBase;
            this.ColumnBase = columnBase;
        }


        /// <summary>
        /// inner goes to the auto-property Inner, which has no separate backing field in this
        /// class.
        /// </summary>
        public void SetSettingsTrigger(string formType, string itemUID, string column, SAPbouiCOM.BoEventTypes eventType,bool before,bool inner,ModeComponent.FormModes formMode) {
            this.FormType = formType;
            this.ItemUID = itemUID;
            this.Column = column;
            this.EventType = eventType;

            this.Before = before;
            this.Inner = inner;

            this.FormMode = formMode;
        }

        /// <summary>
        /// All three values are stored unchanged; the rule type decides how Expression is read.
        /// </summary>
        public void SetSettingsExpression(string expression,bool refresh,string permission) {
            this.Expression = expression;
            this.Refresh = refresh;
            this.Permission = permission;
        }

        #region IRuleMetaData implementation
        public string Key {
            get { return key; }
            set { key = value; }
        }


        public string RuleName {
            get { return ruleName; }
            set { ruleName = value; }
        }


        /// <summary>
        /// Always "Optimizer"; it has no setter, so it cannot be configured.
        /// </summary>
        public string RuleType {
            get { return "Optimizer"; }
        }


        public ExpressionType ExpressionType {
            get { return exType; }
            set { exType = value; }
        }


        public Action Action {
            get { return action; }
            set { action = value; }
        }


        public bool Warning {
            get { return warning; }
            set { warning = value; }
        }


        /// <summary>
        /// The setter stores the result of Constants.ReplaceAndTranslate rather than the raw text,
        /// so reading WarningText back may give something other than what was assigned.
        /// </summary>
        public string WarningText {
            get { return warningText; }
            set { warningText = Constants.ReplaceAndTranslate(value); }
        }
        #endregion


        public bool WarningBox {
            get { return warningBox; }
            set { warningBox = value; }
        }

        public bool WarningStatus {
            get { return warningStatus; }
            set { warningStatus = value; }
        }

        public bool ErrorBox {
            get { return errorBox; }
            set { errorBox = value; }
        }

        public bool ErrorStatus {
            get { return errorStatus; }
            set { errorStatus = value; }
        }


        public bool Active {
            get { return active; }
            set { active = value; }
        }


        /// <summary>
        /// A FormTypeBase starting with "-" makes RegEx read from, and SQL write to, the UDF form
        /// instead of the standard form.
        /// </summary>
        public string FormTypeBase {
            get { return formTypeBase; }
            set { formTypeBase = value; }
        }


        /// <summary>
        /// Together with ColumnBase this names the value source for RegEx outside et_VALIDATE
        /// events and the write target of SQL action rules.
        /// </summary>
        public string ItemUIDBase {
            get { return itemUIDBase; }
            set { itemUIDBase = value; }
        }


        public string ColumnBase {
            get { return columnBase; }
            set { columnBase = value; }
        }


        /// <summary>
        /// Trigger location; on et_VALIDATE events RegEx reads ItemUID and Column at the event's
        /// row.
        /// </summary>
        public string FormType {
            get { return formType; }
            set { formType = value; }
        }


        public string ItemUID {
            get { return itemUID; }
            set { itemUID = value; }
        }


        public string Column {
            get { return column; }
            set { column = value; }
        }


        /// <summary>
        /// SQL treats -2, et_ITEM_PRESSED and et_CLICK specially: only rules with these trigger
        /// types still run on inner events.
        /// </summary>
        public SAPbouiCOM.BoEventTypes EventType {
            get { return eventType; }
            set { eventType = value; }
        }


        public bool Before {
            get { return before; }
            set { before = value; }
        }


        public bool Inner { get; set; }


        public ModeComponent.FormModes FormMode {
            get { return formMode; }
            set { formMode = value; }
        }


        /// <summary>
        /// Read by the rule type: RegEx uses it as a regular expression and SQL as a query, while
        /// CSCode runs code selected by Key instead.
        /// </summary>
        public string Expression {
            get { return expression; }
            set { expression = value; }
        }


        public bool Refresh {
            get { return refresh; }
            set { refresh = value; }
        }


        public string Permission {
            get { return permission; }
            set { permission = value; }
        }
    }
}
