/*
 * Base for all predefined rules: each subclass supplies a name, numeric code, category,
 * localisations, active flag, data record and resource file name. ToString turns category and code
 * into a short description prefix, and MatchLocalisation maps a two-letter country code to a
 * localisation. FunctionCode reads the rule's embedded text file and replaces each @@@-delimited
 * marker with its translation.
 */
using System;
using System.Collections.Generic;
using System.IO;
using SwissAddonFramework.DI.UserTables;
using JalteTix.Data;
using System.Reflection;
using System.Text.RegularExpressions;

namespace JalteTix.Rules
{
    internal abstract class Rule
    {
        #region Abstract Properties
        internal abstract String Name { get; }
        internal abstract int Code { get; }
        internal abstract RuleCategory Category { get; }
        internal abstract List<RuleLocalisation> Localisations { get; }
        internal abstract bool IsActive { get; }
        internal abstract DTOUserTable DTO { get; }

        /// <summary>
        /// The Name of the file containing the function code (example: "F0001_FUNCTIONCODE.txt").
        /// The Path is relative to "/JalteTix/Rules/Files".
        /// To generate the code string for the function button use the "FunctionCode" property
        /// </summary>
        internal abstract String FunctionFileName { get; }

        #endregion

        /// <summary>
        /// Each category has a prefix in ToString, and a value added here needs a case there or it
        /// gets no prefix.
        /// </summary>
        internal enum RuleCategory
        {
            Banking, BusinessPartner, zenterelTime, Document, Employee, Financial, General, Item,
            MRP, Opportunity, Production, PurchaseReports, SalesReports, Service, Stock, User, Template
        }

        internal enum RuleLocalisation
        {
            Default, Switzerland, Germany, Benelux, Uk, France, Italy, Brazil
        }

        /// <summary>
        /// Matching ignores case through ToLowerInvariant, so "DE" and "de" both give Germany.
        /// "nl", "lu" and "be" all map to Benelux, and any other code, including an empty one,
        /// falls back to Default. A null argument throws NullReferenceException.
        /// </summary>
        public static RuleLocalisation MatchLocalisation(String loc)
        {
            switch (loc.ToLowerInvariant())
            {
                case "de":
                    return RuleLocalisation.Germany;
                case "ch":
                    return RuleLocalisation.Switzerland;
                case "gb":
                    return RuleLocalisation.Uk;
                case "fr":
                    return RuleLocalisation.France;
                case "it":
                    return RuleLocalisation.Italy;
                case "nl":
                    return RuleLocalisation.Benelux;
                case "lu":
                    return RuleLocalisation.Benelux;
                case "be":
                    return RuleLocalisation.Benelux;
                case "br":
                    return RuleLocalisation.Brazil;
                default:
                    return RuleLocalisation.Default;
            }
        }

        /// <summary>
        /// Builds prefix, colon, four-digit code, colon and space, then Name. For a BusinessPartner
        /// rule with Code 6 whose Name reads "Open new Service Call", the result is "BUP:0006: Open
        /// new Service Call".
        /// </summary>
        public override String ToString()
        {
            String description = "";
            switch (this.Category)
            {
                case RuleCategory.Banking:
                    description += "BAN";
                    break;
                case RuleCategory.BusinessPartner:
                    description += "BUP";
                    break;
                case RuleCategory.zenterelTime:
                    description += "CSM";
                    break;
                case RuleCategory.Document:
                    description += "DOC";
                    break;
                case RuleCategory.Employee:
                    description += "EMP";
                    break;
                case RuleCategory.Financial:
                    description += "FIN";
                    break;
                case RuleCategory.General:
                    description += "GEN";
                    break;
                case RuleCategory.Item:
                    description += "ITM";
                    break;
                case RuleCategory.MRP:
                    description += "MRP";
                    break;
                case RuleCategory.Opportunity:
                    description += "OPR";
                    break;
                case RuleCategory.Production:
                    description += "PRD";
                    break;
                case RuleCategory.PurchaseReports:
                    description += "PUR";
                    break;
                case RuleCategory.SalesReports:
                    description += "SAR";
                    break;
                case RuleCategory.Service:
                    description += "SRV";
                    break;
                case RuleCategory.Stock:
                    description += "STO";
                    break;
                case RuleCategory.User:
                    description += "USR";
                    break;
                case RuleCategory.Template:
                    description += "[TEMPLATE]";
                    break;
            }

            description += ":";
            // PadLeft only widens: 12 becomes "0012", while a code of five or more digits is kept
            // whole.
            description += Code.ToString().PadLeft(4, '0');
            description += ": ";
            description += this.Name;

            return description;
        }

        /// <summary>
        /// The resource name must be "JalteTix.Rules.Files." plus the file name. If no such
        /// resource exists, GetManifestResourceStream returns null and the StreamReader constructor
        /// throws.
        /// </summary>
        internal virtual String FunctionCode
        {
            get
            {
                // A null or empty file name gives an empty code string without touching the
                // assembly.
                if (String.IsNullOrEmpty(FunctionFileName))
                {
                    return "";
                }
                else
                {
                    String code = "";

                    // The resource is looked up in the assembly that declares the concrete rule
                    // type.
                    Assembly a = this.GetType().Assembly;
                    Stream s = a.GetManifestResourceStream("JalteTix.Rules.Files." + FunctionFileName);
                    // Disposing the StreamReader also closes the resource stream.
                    using (StreamReader sr = new StreamReader(s))
                    {
                        code = sr.ReadToEnd();
                    }

                    // The lazy pattern takes the shortest run between @@@ pairs and, without
                    // Singleline, never crosses a line break; for "@@@Hello@@@ @@@World@@@" it
                    // finds two markers, not one.
                    Regex regex = new Regex(@"@@@.+?@@@", RegexOptions.CultureInvariant);
                    foreach (Match match in regex.Matches(code))
                    {
                        // The whole marker, delimiters included, is the translation key, and
                        // Replace swaps every occurrence of it; for a repeated marker, later
                        // matches find nothing left to replace.
                        String translation = SwissAddonFramework.Language.LanguageManager.T("EVVILIX", match.Value);
                        code = code.Replace(match.Value, translation);
                    }

                    return code;
                }
            }
        }
    }
}
