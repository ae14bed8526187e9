/*
 * Defines one function-button rule entirely through fixed property values. Each override of
 * FunctionButtonRule returns a constant. The only work done when a property is read is the
 * LanguageManager.T lookup for the two display strings and the new list built for Localisations.
 * Nothing is cached, so every read runs the getter again.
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
    internal class F0001_FIN_ExchangeRate : FunctionButtonRule
    {
        /// <summary>
        /// FunctionName and Name pass the same key and default text to LanguageManager.T, so for a
        /// given language setting both return the same string.
        /// </summary>
        internal override string FunctionName
        {
            get
            {
                return LanguageManager.T("EVVILIX", "Update exchange rate");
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
        /// This is the only function-button rule in this document with FormType "8661"; the others
        /// return "134".
        /// </summary>
        internal override string FormType
        {
            get
            {
                return "8661";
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
        /// DisplayNoButton is true here and in F0011; the other function-button rules return false.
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
            { return LanguageManager.T("EVVILIX", "Update exchange rate"); }
        }
        /// <summary>
        /// Code 1 matches the digits in the class name's F0001 prefix.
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
                return Rule.RuleCategory.Financial;
            }
        }
        /// <summary>
        /// Each read builds a new one-element list holding RuleLocalisation.Default, so a caller
        /// that edits the returned list does not change what later reads return.
        /// </summary>
        internal override List<Rule.RuleLocalisation> Localisations
        {
            get
            {
                return new List<RuleLocalisation>(){
                    RuleLocalisation.Default
                };
            }
        }
        /// <summary>
        /// IsActive is false here, as it is in every rule class in this document.
        /// </summary>
        internal override bool IsActive
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// A bare file name with no directory part, read through the inherited rule contract.
        /// </summary>
        internal override string FunctionFileName
        {
            get
            {
                return "F0001_ExchangeRate.txt";
            }
        }
    }
}
