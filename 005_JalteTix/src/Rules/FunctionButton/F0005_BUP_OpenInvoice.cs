/*
 * Describes a function-button rule with constant values exposed through FunctionButtonRule
 * overrides. Only the label getters do any work: they call LanguageManager.T with the default text
 * "Open new Invoice". All the other getters return literals. There is no state, so the same values
 * come back on every read. The category is BusinessPartner, and IsActive is false.
 */
using JalteTix.Logic.FunctionButton;
using SAPbouiCOM;
using SAPbouiCOM.Framework;
using SwissAddonFramework;
using SwissAddonFramework.Language;
using System;
using System.Collections.Generic;

namespace JalteTix.Rules.FunctionButton
{
    internal class F0005_BUP_OpenInvoice : FunctionButtonRule
    {
        /// <summary>
        /// FunctionName and Name are the same lookup, so they return identical strings.
        /// </summary>
        internal override string FunctionName
        {
            get
            {
                return LanguageManager.T("EVVILIX", "Open new Invoice");
            }
        }
        internal override FunctionType Type
        {
            get
            {
                return FunctionType.VBCODE;
            }
        }

        /// <summary>
        /// FormType "134" is shared with the other BusinessPartner function-button rules in this
        /// document.
        /// </summary>
        internal override string FormType
        {
            get
            {
                return "134";
            }
        }
        internal override string PicturePath
        {
            get
            {
                return "";
            }
        }
        internal override bool DisplayNoButton
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// Position 0, the value every function-button rule here returns.
        /// </summary>
        internal override int Position
        {
            get
            {
                return 0;
            }
        }
        internal override string Name
        {
            get
            { return LanguageManager.T("EVVILIX", "Open new Invoice"); }
        }
        /// <summary>
        /// Code 5 matches the F0005 prefix.
        /// </summary>
        internal override int Code
        {
            get
            {
                return 5;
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
                // A fresh single-entry list on each access.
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
                // Built from the class name plus ".txt".
                return "F0005_BUP_OpenInvoice.txt";
            }
        }
    }
}
