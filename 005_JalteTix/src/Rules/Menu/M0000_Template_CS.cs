/*
 * Declares a template menu rule whose values MenuRule.DTO turns into a menu record. Every member
 * returns a literal, except MenuName and Name, which share one LanguageManager.T lookup with the
 * default text "TEMPLATE C# RULE". FunctionType is CSCODE. FunctionCode is not overridden, so
 * DTO's Function field takes the value of the inherited FunctionCode. The Template category and
 * IsActive false mark the rule as an inactive example.
 */
using JalteTix.Logic.FunctionButton;
using SAPbouiCOM;
using SAPbouiCOM.Framework;
using SwissAddonFramework;
using SwissAddonFramework.Language;
using static SwissAddonFramework.UI.Components.MenuItem;
using System.Collections.Generic;

namespace JalteTix.Rules.Menu
{
    internal class M0000_Template_CS : MenuRule
    {
        /// <summary>
        /// Same arguments as Name, so the menu caption and the rule name match.
        /// </summary>
        internal override string MenuName
        {
            get
            {
                return LanguageManager.T("EVVILIX", "TEMPLATE C# RULE");
            }
        }
        internal override string MenuUID
        {
            get
            {
                // The VB template uses "BRABENO_VB", so the two templates have distinct MenuUID
                // values.
                return "BRABENO_CS";
            }
        }
        internal override string Parent
        {
            get
            {
                // The Parent value matches the prefix of MenuUID in M00001 but is not itself a
                // MenuUID defined in this document.
                return "MIVANIA_M1";
            }
        }
        internal override string PicturePath
        {
            get
            {
                return "";
            }
        }
        internal override MenuType MenuType
        {
            get
            {
                return MenuType.mt_STRING;
            }
        }
        /// <summary>
        /// CSCODE distinguishes this template from M0000_Template_VB, which returns VBCODE for the
        /// same member.
        /// </summary>
        internal override FunctionType FunctionType
        {
            get
            {
                return FunctionType.CSCODE;
            }
        }
        /// <summary>
        /// An empty string, the same as in the other menu rules shown.
        /// </summary>
        internal override string Position
        {
            get
            {
                return "";
            }
        }
        internal override string Name
        {
            get
            { return LanguageManager.T("EVVILIX", "TEMPLATE C# RULE"); }
        }
        /// <summary>
        /// Code 1 here and 2 in the VB template.
        /// </summary>
        internal override int Code
        {
            get
            {
                return 1;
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
                // Each read creates a new one-entry list.
                return new List<RuleLocalisation>(){
                    RuleLocalisation.Default
                };
            }
        }
        internal override bool IsActive
        {
            get
            {
                return false;
            }
        }
        internal override string FunctionFileName
        {
            get
            {
                // The class name with ".txt" appended.
                return "M0000_Template_CS.txt";
            }
        }
    }
}
