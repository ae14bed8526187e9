/*
 * Opens a print definition through LayoutOpener, but only while ZenterelDesigner is running. It
 * takes two or three arguments, a name id or code, an open mode and an optional parameter string,
 * and resolves placeholders in all of them first. GetPrintDefCode turns the first argument into a
 * code, GetOpenLayoutMode turns the second into a mode, and GetParameters splits the third into a
 * flat array for LayoutOpener.ExecutePrintDef.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SwissAddonFramework;
using SwissAddonFramework.Language;
using LayoutHelper;

namespace JalteTix.Logic.EasyFunction.Commands
{
    class ExecutePrintDef : CommandBase, ICommand
    {

        /// <summary>
        /// The base gets zero because this command counts its own arguments and accepts either two
        /// or three.
        /// </summary>
        public ExecutePrintDef(string args, CustomizeEvent pVal)
            : base(args, pVal, 0)
        {
        }

        public override void Execute()
        {
            try
            {
                if (!ZenterelDesigner.IsRunning)
                {
                    throw new EasyFunctionException("zenterel designer is not running.");
                }

                if (Args.Length < 2 || Args.Length > 3)
                {
                    throw new EasyFunctionException(LanguageManager.TranslateKey("EVVILIX", "Invalid number of arguments"));
                }

                ResolvePlaceHolders(ref Args[0]);
                ResolvePlaceHolders(ref Args[1]);
                if (Args.Length > 2)
                {
                    ResolvePlaceHolders(ref Args[2]);
                }
                
                string nameId = Args[0];
                string printDefCode = GetPrintDefCode(nameId);
                // An empty code means neither the name id nor the code matched a row.
                if (string.IsNullOrEmpty(printDefCode))
                {
                    throw new EasyFunctionException(string.Format("{0}: {1}", LanguageManager.TranslateKey("EVVILIX", "Invalid Print Definition Id"), Args[0]));
                }

                LayoutOpener.OpenLayoutModes openLayoutMode = GetOpenLayoutMode(Args[1]);
                string paramString = Args.Length == 3 ? Args[2] : string.Empty;
                string[] param = GetParameters(paramString);

                LayoutOpener.ExecutePrintDef(printDefCode, openLayoutMode, param);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        private string GetPrintDefCode(string nameId)  
        {
            string escapedNameId = nameId == null ? nameId : nameId.Replace("'", "''");

            // try to get by NameId
            string query = QueryUtils.FormatQuery(string.Format("SELECT [Code] FROM [@TALLANIX_PRNDEF] WHERE ISNULL([U_NameId],'') = '{0}'", escapedNameId));
            object result = QueryUtils.ExecuteScalar(query);

            // get by code
            if (result == null)
            {
                query = QueryUtils.FormatQuery(string.Format("SELECT [Code] FROM [@TALLANIX_PRNDEF] WHERE [Code] = '{0}'", escapedNameId));
                result = QueryUtils.ExecuteScalar(query);
            }

            if (result == null)
            {
                return string.Empty;
            }

            return result.ToString();
        }

        /// <summary>
        /// The string is lowered before matching, so "Preview" and "PREVIEW" both map to Preview.
        /// Any text not listed throws a translated "Invalid Open Mode" error.
        /// </summary>
        private LayoutOpener.OpenLayoutModes GetOpenLayoutMode(string openLayoutModeString)
        {
            switch (openLayoutModeString.ToLower())
            {
                case "print":
                    return LayoutOpener.OpenLayoutModes.Print;

                case "preview":
                    return LayoutOpener.OpenLayoutModes.Preview;

                case "email":
                    return LayoutOpener.OpenLayoutModes.Email;

                case "fax":
                    return LayoutOpener.OpenLayoutModes.Fax;

                case "word":
                    return LayoutOpener.OpenLayoutModes.Word;

                case "excel":
                    return LayoutOpener.OpenLayoutModes.Excel;

                case "pdf":
                    return LayoutOpener.OpenLayoutModes.PDF;

                case "design":
                    return LayoutOpener.OpenLayoutModes.Design;

                case "prnaftersave":
                    return LayoutOpener.OpenLayoutModes.PrnAfterSave;

                case "userquery":
                    return LayoutOpener.OpenLayoutModes.UserQuery;

                default:
                    throw new EasyFunctionException(string.Format("{0}: {1}", LanguageManager.TranslateKey("EVVILIX", "Invalid Open Mode"), openLayoutModeString));
            }
        }

        /// <summary>
        /// Splits the string on semicolons into alternating name and value entries and rejects an
        /// odd count. For example, "DocEntry;15;Lang;EN" gives four entries, while
        /// "DocEntry;15;Lang" throws. A null or empty string gives an empty array.
        /// </summary>
        private string[] GetParameters(string paramString)
        {
            List<string> param = new List<string>();
            if (string.IsNullOrEmpty(paramString))
            {
                return param.ToArray();
            }
            string[] paramSet = paramString.Split(';');
            if (paramSet.Length % 2 != 0)
            {
                throw new EasyFunctionException(string.Format("{0}: {1}", LanguageManager.TranslateKey("EVVILIX", "Invalid number of parameters"), paramString));
            }
            for (int i = 0; i < paramSet.Length; i += 2)
            {
                param.Add(paramSet[i]);
                param.Add(paramSet[i + 1]);
            }

            return param.ToArray();
        }
    }
}
