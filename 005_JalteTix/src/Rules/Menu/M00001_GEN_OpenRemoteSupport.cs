/*
 * Defines one menu rule by overriding MenuRule's abstract members with constants. MenuRule.DTO
 * reads these values and copies them into a menu data object. Unlike the two template menu rules,
 * this class overrides FunctionCode, and MenuRule.DTO copies that value into the DTO's Function
 * field. FunctionType is SHELL rather than a code type, and FunctionFileName is an empty string.
 * MenuName and Name are localized separately, so they can differ.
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
    internal class M00001_GEN_OpenRemoteSupport : MenuRule
    {
        internal override string MenuName
        {
            get
            {
                // MenuName's default text is shorter than the one used by Name.
                return LanguageManager.T("EVVILIX", "Open Remotesupport");
            }
        }
        internal override string MenuUID
        {
            get
            {
                // MenuUID is used exactly as written here.
                return "MIVANIA_OPR";
            }
        }
        internal override string Parent
        {
            get
            {
                // Parent is a literal menu identifier string, unlike the templates, whose Parent
                // refers to "MIVANIA_M1".
                return "43564";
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
        /// SHELL here; the two template menu rules use CSCODE and VBCODE.
        /// </summary>
        internal override FunctionType FunctionType
        {
            get
            {
                return FunctionType.SHELL;
            }
        }
        /// <summary>
        /// The returned text carries its own double quotes inside the string, so the quotes become
        /// part of the value that DTO stores as Function.
        /// </summary>
        internal override string FunctionCode
        {
            get
            {
                return "\"http://support.example/remote-support.html\"";
            }
        }
        /// <summary>
        /// Position is a string in MenuRule; here it is an empty string.
        /// </summary>
        internal override string Position
        {
            get
            {
                return "";
            }
        }
        /// <summary>
        /// This label prefixes the menu text with "Help--&gt;", so it differs from MenuName.
        /// </summary>
        internal override string Name
        {
            get
            { return LanguageManager.T("EVVILIX", "Help-->Open Remotesupport"); }
        }
        /// <summary>
        /// Code 1 is returned here and also by M0000_Template_CS, whose Category is Template rather
        /// than General.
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
                return Rule.RuleCategory.General;
            }
        }
        internal override List<Rule.RuleLocalisation> Localisations
        {
            get
            {
                // A fresh list is built on every read.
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
        /// <summary>
        /// An empty string here, while the two template menu rules name a ".txt" file.
        /// </summary>
        internal override string FunctionFileName
        {
            get
            {
                return "";
            }
        }
    }
}
