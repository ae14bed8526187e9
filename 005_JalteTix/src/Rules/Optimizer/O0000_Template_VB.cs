/*
 * VB counterpart of the C# optimizer template: the same literal values, except for ExpressionType
 * VBCODE, Code 2, the Name text and the file name. OptimizerRule.DTO reads every override and
 * builds a utility record from them. The event is ITEM_PRESSED on FormType "150", item "1", in OK
 * mode. The action is CHANGE_VALUES with no warning. FunctionCode is inherited, so the stored
 * Expression is the value Rule provides. IsActive false and the Template category keep it a
 * reference pattern.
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
    internal class O0000_Template_VB : OptimizerRule
    {
        /// <summary>
        /// VBCODE, the main difference from O0000_Template_CS.
        /// </summary>
        internal override ExpressionType ExpressionType
        {
            get
            {
                return ExpressionType.VBCODE;
            }
        }

        /// <summary>
        /// CHANGE_VALUES, the same as the C# template.
        /// </summary>
        internal override JalteTix.Logic.FieldOptimizer.Action Action
        {
            get
            {
                return JalteTix.Logic.FieldOptimizer.Action.CHANGE_VALUES;
            }
        }

        /// <summary>
        /// Warnings are fully off: DisplayWarning, WarningBox and WarningStatus are false, and
        /// WarningText is an empty string.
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
        /// The Basis members are empty strings, as in the C# template.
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
        /// FormType "150" is shared only with the C# template among the rules shown.
        /// </summary>
        internal override string FormType
        {
            get
            {
                return "150";
            }
        }

        /// <summary>
        /// ItemUID "1" is used together with FormType "150".
        /// </summary>
        internal override string ItemUID
        {
            get
            {
                return "1";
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
        /// Reacts to et_ITEM_PRESSED, the SAPbouiCOM item-pressed event.
        /// </summary>
        internal override SAPbouiCOM.BoEventTypes EventType
        {
            get
            {
                return BoEventTypes.et_ITEM_PRESSED;
            }
        }

        /// <summary>
        /// false here, as in every optimizer rule in this document except O0010.
        /// </summary>
        internal override bool BeforeEvent
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Matches on FormModes.OK alone.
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

        /// <summary>
        /// The default text "TEMPLATE VB RULE" is passed through LanguageManager.T.
        /// </summary>
        internal override string Name
        {
            get
            {
                return LanguageManager.T("EVVILIX", "TEMPLATE VB RULE");
            }
        }
        /// <summary>
        /// Code 2, one above the C# template.
        /// </summary>
        internal override int Code
        {
            get
            {
                return 2;
            }
        }
        internal override Rule.RuleCategory Category
        {
            get
            {
                return Rule.RuleCategory.Template;
            }
        }
        internal override List<Rule.RuleLocalisation> Localisations
        {
            get
            {
                // A fresh single-entry list is built per read.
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
                return "O0000_Template_VB.txt";
            }
        }
    }
}
