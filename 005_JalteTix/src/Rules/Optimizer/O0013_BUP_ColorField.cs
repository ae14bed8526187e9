/*
 * Optimizer rule that reacts to et_FORM_DATA_LOAD on FormType "134" in OK mode, with the action
 * CHANGE_VALUES and a VBCODE expression. ItemUID, Column and all Basis members are empty strings,
 * and every warning member is off. OptimizerRule.DTO reads these overrides and builds the utility
 * record, taking Expression from the inherited FunctionCode. Only Name calls LanguageManager.T,
 * with the default text "Color Field". The category is BusinessPartner and IsActive is false.
 */
using JalteTix.Logic.FieldOptimizer;
using SAPbouiCOM;
using SAPbouiCOM.Framework;
using SwissAddonFramework;
using SwissAddonFramework.Language;
using static SwissAddonFramework.UI.Components.ModeComponent;
using System;
using System.Collections.Generic;

namespace JalteTix.Rules.Optimizer
{
    internal class O0013_BUP_ColorField : OptimizerRule
    {
        /// <summary>
        /// VBCODE, the same as the VB template.
        /// </summary>
        internal override ExpressionType ExpressionType
        {
            get
            {
                return ExpressionType.VBCODE;
            }
        }

        /// <summary>
        /// CHANGE_VALUES, as in the templates.
        /// </summary>
        internal override JalteTix.Logic.FieldOptimizer.Action Action
        {
            get
            {
                return JalteTix.Logic.FieldOptimizer.Action.CHANGE_VALUES;
            }
        }

        /// <summary>
        /// No warning is configured: the flags are false and WarningText is an empty string.
        /// </summary>
        internal override bool DisplayWarning
        {
            get
            {
                return false;
            }
        }

        internal override string WarningText
        {
            get
            {
                return "";
            }
        }
        internal override bool WarningBox
        {
            get
            {
                return false;
            }
        }
        internal override bool WarningStatus { get { return false; } }

        internal override bool IsActive
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// All three Basis members are empty strings.
        /// </summary>
        internal override string FormTypeBasis
        {
            get
            {
                return "";
            }
        }

        internal override string ItemUIDBasis
        {
            get
            {
                return "";
            }
        }

        internal override string ColumnBasis
        {
            get
            {
                return "";
            }
        }

        /// <summary>
        /// FormType "134" is shared with O0010.
        /// </summary>
        internal override string FormType
        {
            get
            {
                return "134";
            }
        }

        /// <summary>
        /// An empty string, unlike the templates and O0010, which name item "1".
        /// </summary>
        internal override string ItemUID
        {
            get
            {
                return "";
            }
        }

        internal override string Column
        {
            get
            {
                return "";
            }
        }

        /// <summary>
        /// Listens for et_FORM_DATA_LOAD, the SAPbouiCOM form-data-load event, rather than an item
        /// event.
        /// </summary>
        internal override SAPbouiCOM.BoEventTypes EventType
        {
            get
            {
                return BoEventTypes.et_FORM_DATA_LOAD;
            }
        }

        /// <summary>
        /// false, as in the templates.
        /// </summary>
        internal override bool BeforeEvent
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Matches on FormModes.OK only.
        /// </summary>
        internal override FormModes FormMode
        {
            get
            {
                return FormModes.OK;
            }
        }

        internal override bool RefreshItem
        {
            get
            {
                return false;
            }
        }

        internal override string Name
        {
            get
            {
                return LanguageManager.T("EVVILIX", "Color Field");
            }
        }
        /// <summary>
        /// Code 13 matches the O0013 prefix.
        /// </summary>
        internal override int Code
        {
            get
            {
                return 13;
            }
        }
        internal override Rule.RuleCategory Category
        {
            get
            {
                return Rule.RuleCategory.BusinessPartner;
            }
        }
        internal override List<Rule.RuleLocalisation> Localisations
        {
            get
            {
                // A new one-entry list is built on each read.
                return new List<RuleLocalisation>(){
                    RuleLocalisation.Default
                };
            }
        }

        internal override string FunctionFileName
        {
            get
            {
                // The class name plus ".txt".
                return "O0013_BUP_ColorField.txt";
            }
        }
    }
}
