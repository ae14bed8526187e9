/*
 * Produces starter source text for a new customize rule in C# or VB. GetSkeleton picks one of two
 * fixed templates, each a header comment block plus a try/catch that logs the rule name and
 * reports errors through status bar, message box and debug log. It adds a closing return for
 * Optimizer rules and fills the creator and date placeholders from the connected company and the
 * current day.
 */
using System;
using System.Windows.Forms;
using System.Text;
using SwissAddonFramework;

namespace JalteTix.Logic
{
    class RuleSkeleton
    {
        public enum RuleType { Optimizer, FunctionButton, NewMenu };
        public enum Language { CS, VB };

        /// <summary>
        /// Verbatim string: doubled quotes come out as single quotes, and the %%%...%%% tokens are
        /// replaced in GetSkeleton.
        /// </summary>
        private const string CS_RULE =  @"/*
***** General Information *****
Creator: %%%COMPANYNAME%%%, %%%USERNAME%%%
Create Date: %%%DATE%%%
 
***** StartConfDesc *****
<Your Description of the Customize Rule in English>
***** EndConfDesc *****
 
***** Updates *****
YYYY-MM-DD, name: Update Comment
*/
 
try 
{ 
	StatusBar.WriteWarning(""DEBUG - Rule: "" + pVal.RuleInfo.RuleName + "" was triggered.""); 
	// Your Code 
}
catch (Exception ex)
{ 
	string errorMessage = string.Format(""Error in {0} Rule '{1}': {2}"", pVal.RuleInfo.RuleType, pVal.RuleInfo.RuleName, ex.Message);
	MessageBox.Show(errorMessage, ""OK""); 
	StatusBar.WriteError(errorMessage); 
	Debug.WriteMessage(errorMessage, Debug.DebugLevel.Exception); 
}
";
        /// <summary>
        /// VB counterpart of CS_RULE, with each header line turned into a VB comment by a leading
        /// apostrophe.
        /// </summary>
        private const string VB_RULE =  @"'/*
'***** General Information *****
'Creator: %%%COMPANYNAME%%%, %%%USERNAME%%%
'Create Date: %%%DATE%%%
 
'***** StartConfDesc *****
'<Your Description of the Customize Rule in English>
'***** EndConfDesc *****
 
'***** Updates *****
'YYYY-MM-DD, name: Update Comment
'*/
 
Try
	StatusBar.WriteWarning(""DEBUG - Rule: "" + pVal.RuleInfo.RuleName + "" was triggered."")
	' Your Code
Catch ex As Exception
	Dim errorMessage As String = String.Format(""Error in {0} Rule '{1}': {2}"", pVal.RuleInfo.RuleType, pVal.RuleInfo.RuleName, ex.Message)
	MessageBox.Show(errorMessage, ""OK"")
	StatusBar.WriteError(errorMessage)
	Debug.WriteMessage(errorMessage, Debug.DebugLevel.Exception)
End Try
";

        public static string GetSkeleton(RuleType ruleType, Language language)
        {
            StringBuilder sbReturn = new StringBuilder();

            switch (language)
            {
                case Language.CS:
                    sbReturn.Append(CS_RULE);
                    break;
                case Language.VB:
                    sbReturn.Append(VB_RULE);
                    break;
                // An unlisted language leaves the builder empty; the replacements then find
                // nothing and an empty string is returned.
                default:
                    break;
            }

            // Optimizer rules get a trailing return of true in the chosen language's syntax;
            // FunctionButton and NewMenu rules end after the try block.
            if (ruleType == RuleType.Optimizer && language == Language.CS)
            {
                sbReturn.Append("\nreturn true;\n");
            }
            else if (ruleType == RuleType.Optimizer && language == Language.VB)
            {
                sbReturn.Append("\nReturn True\n");
            }

            // Read from the current B1Connector company on every call, so the header names whoever
            // is logged in when the skeleton is created.
            string sCompanyName = B1Connector.GetB1Connector().Company.CompanyName;
            string sUserName = B1Connector.GetB1Connector().Company.UserName;
            // Formatted with a four-digit year, two-digit month and two-digit day, matching the
            // YYYY-MM-DD pattern shown in the template's update line.
            string sDate = DateTime.Today.ToString("yyyy-MM-dd");

            // StringBuilder.Replace swaps every occurrence, so a token may appear more than once
            // in a template.
            sbReturn.Replace("%%%COMPANYNAME%%%", sCompanyName);
            sbReturn.Replace("%%%USERNAME%%%", sUserName);
            sbReturn.Replace("%%%DATE%%%", sDate);
            return sbReturn.ToString();
        }
    }
}
