/*
 * Provides a function-button rule's settings as literal values through overrides of
 * FunctionButtonRule. The label "Fill BP Address by Zip Code" is localized through
 * LanguageManager.T for both FunctionName and Name. It is the only function-button rule in this
 * document whose Type is CSCODE rather than VBCODE. Each getter runs again on every access.
 * IsActive returns false.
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
    internal class F0011_BUP_FillAddressByZipCode : FunctionButtonRule
    {
        /// <summary>
        /// Same lookup as Name, so both yield the same label.
        /// </summary>
        internal override string FunctionName
        {
            get
            {
                return LanguageManager.T("EVVILIX", "Fill BP Address by Zip Code");
            }
        }
        /// <summary>
        /// CSCODE here, while every other function-button rule in this document returns VBCODE.
        /// </summary>
        internal override FunctionType Type
        {
            get
            {
                return FunctionType.CSCODE;
            }
        }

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
        /// <summary>
        /// true, shared only with F0001 among these function-button rules.
        /// </summary>
        internal override bool DisplayNoButton
        {
            get
            {
                return true;
            }
        }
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
            { return LanguageManager.T("EVVILIX", "Fill BP Address by Zip Code"); }
        }
        /// <summary>
        /// Code 11 matches the F0011 prefix.
        /// </summary>
        internal override int Code
        {
            get
            {
                return 11;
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
                // A new one-element list holding RuleLocalisation.Default on each read.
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
                return "F0011_BUP_FillAddressByZipCode.txt";
            }
        }
    }
}
