/*
 * Optimizer rule bound to et_QUERY_MANAGER_OPERATION, with the action CHANGE_VALUES and a CSCODE
 * expression. FormType, ItemUID, Column and every Basis member are empty strings, so its only
 * target is the event type together with the OK form mode. Warnings are off. OptimizerRule.DTO
 * copies these values into a utility record and uses the inherited FunctionCode as Expression.
 * Name is localized with the default text "Size Of Query Manager Window". The category is General
 * rather than BusinessPartner, and IsActive is false.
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
    internal class O0014_GEN_SizeOfQueryManagerWindow : OptimizerRule
    {
        /// <summary>
        /// CSCODE, as in the C# template.
        /// </summary>
        internal override ExpressionType ExpressionType
        {
            get
            {
                return ExpressionType.CSCODE;
            }
        }

        /// <summary>
        /// CHANGE_VALUES, the same action as the templates and O0013.
        /// </summary>
        internal override JalteTix.Logic.FieldOptimizer.Action Action
        {
            get
            {
                return JalteTix.Logic.FieldOptimizer.Action.CHANGE_VALUES;
            }
        }

        /// <summary>
        /// Every warning member is off or empty.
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
        /// The Basis members are empty strings, as in the templates.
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
        /// An empty string; this is the only optimizer rule in this document without a FormType
        /// value.
        /// </summary>
        internal override string FormType
        {
            get
            {
                return "";
            }
        }

        /// <summary>
        /// Also an empty string, as is Column below.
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
        /// et_QUERY_MANAGER_OPERATION is a SAPbouiCOM event type that the other rules shown do not
        /// use.
        /// </summary>
        internal override SAPbouiCOM.BoEventTypes EventType
        {
            get
            {
                return BoEventTypes.et_QUERY_MANAGER_OPERATION;
            }
        }

        /// <summary>
        /// false, as in every optimizer rule here except O0010.
        /// </summary>
        internal override bool BeforeEvent
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// FormModes.OK, the single mode the templates also use.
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
                return LanguageManager.T("EVVILIX", "Size Of Query Manager Window");
            }
        }
        /// <summary>
        /// Code 14 matches the O0014 prefix.
        /// </summary>
        internal override int Code
        {
            get
            {
                return 14;
            }
        }
        internal override Rule.RuleCategory Category
        {
            get
            {
                return Rule.RuleCategory.General;
            }
        }
        internal override List<Rule.RuleLocalisation> Localisations
        {
            get
            {
                // A new list is returned per read.
                return new List<RuleLocalisation>(){
                    RuleLocalisation.Default
                };
            }
        }

        internal override string FunctionFileName
        {
            get
            {
                // Unlike the other rules, this file name is not the full class name plus ".txt".
                return "O0014_Query.txt";
            }
        }
    }
}
