/*
 * Declares the VB counterpart of the C# template menu rule. Every member returns a literal, except
 * MenuName and Name, which localize "TEMPLATE VB RULE" through LanguageManager.T. MenuRule.DTO
 * reads these values to build the menu record. FunctionCode is inherited rather than overridden,
 * so the DTO's Function field comes from Rule. The Template category and IsActive false keep this
 * rule an inactive pattern to copy.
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
    internal class M0000_Template_VB : MenuRule
    {
        /// <summary>
        /// Identical call to the one in Name, so the two labels stay equal.
        /// </summary>
        internal override string MenuName
        {
            get
            {
                return LanguageManager.T("EVVILIX", "TEMPLATE VB RULE");
            }
        }
        internal override string MenuUID
        {
            get
            {
                // Distinct from the C# template's "BRABENO_CS".
                return "BRABENO_VB";
            }
        }
        internal override string Parent
        {
            get
            {
                // The same Parent as the C# template, so both template entries share one parent.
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
        /// VBCODE, where the C# template returns CSCODE; the two templates differ mainly in this
        /// value, their labels, MenuUID, Code and file name.
        /// </summary>
        internal override FunctionType FunctionType
        {
            get
            {
                return FunctionType.VBCODE;
            }
        }
        /// <summary>
        /// An empty string, as in the other menu rules.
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
            { return LanguageManager.T("EVVILIX", "TEMPLATE VB RULE"); }
        }
        /// <summary>
        /// Code 2, one above the C# template's Code 1.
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
                // A new list is created per read.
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
                // The class name plus ".txt".
                return "M0000_Template_VB.txt";
            }
        }
    }
}
