/*
 * Recognises and takes apart the $[...] placeholders used in easy-function queries. A placeholder
 * is either table syntax, $[Table.Field], or form syntax, $[$Item.Column] with optional format and
 * row parts. GetSyntaxType tells the two apart, and GetTableInfo and GetFormInfo split a
 * placeholder of the matching kind at its dots, throwing an EasyFunctionException for any other
 * kind. GetPlaceHolders collects data-source placeholders of both kinds from a text.
 */
namespace JalteTix.Logic.EasyFunction
{
    using System;
    using System.Collections.Generic;
    using System.Text.RegularExpressions;
    using SwissAddonFramework.Language;
    using JalteTix.Logic.RowFunction;

    class PlaceHolderParser
    {
        public enum SyntaxType
        {
            Table,
            Form,
            Invalid
        }

        public class TableInfo
        {
            public string TableName { get; set; }
            public string FieldName { get; set; }
        }

        public class FormInfo
        {
            public enum FieldFormats
            {
                Number,
                Currency,
                Date,
                String
            }

            /// <summary>
            /// Every part is kept as text except Row; FieldIndex is the text after the inner $
            /// sign.
            /// </summary>
            public string FieldIndex { get; set; }
            public string Column { get; set; }
            public string Format { get; set; }
            public int Row { get; set; }

            /// <summary>
            /// The defaults stand for parts the placeholder leaves out. Format "0" equals the
            /// explicit .0 suffix the pattern accepts, and Row -1 means no row number was given.
            /// </summary>
            public FormInfo()
            {
                FieldIndex = string.Empty;
                Column = string.Empty;
                Format = "0";
                Row = -1;
            }
        }

        #region RX Patterns

        /// <summary>
        /// These match $[ORDR.DocNum] and $[$38.Price], $[$38.Price.Number] or
        /// $[$38.Price.Currency.2]. Neither pattern is anchored, so each also matches inside longer
        /// text.
        /// </summary>
        private const string RX_TABLESYNTAX = @"\$\[\w+\.\w+\]";
        private const string RX_FORMSYNTAX = @"\$\[\$\w+\.\w+(\.Number|\.Currency|\.Date|\.0)?(\.\d+)?\]";

        #endregion

        /// <summary>
        /// Analyzes the placeholder and determines the syntax type
        /// </summary>
        /// <param name="placeHolder"></param>
        /// <returns></returns>
        public static SyntaxType GetSyntaxType(string placeHolder)
        {
            SyntaxType returnValue = SyntaxType.Invalid;
            Regex rxTable = new Regex(RX_TABLESYNTAX, RegexOptions.IgnoreCase);
            Regex rxForm = new Regex(RX_FORMSYNTAX, RegexOptions.IgnoreCase);

            // Table syntax is tested first, so a text holding both kinds counts as Table. A lone
            // form placeholder never matches the table pattern, because its inner $ is not a word
            // character.
            if (rxTable.IsMatch(placeHolder))
            {
                returnValue = SyntaxType.Table;
            }
            else if (rxForm.IsMatch(placeHolder))
            {
                returnValue = SyntaxType.Form;
            }

            return returnValue;
        }

        /// <summary>
        /// Analyzes the placeholder and breaks it down into basic information about 
        /// the table and field name. An exception is thrown if the placeholder is in an
        /// invalid syntax.
        /// </summary>
        /// <param name="placeHolder"></param>
        /// <returns></returns>
        public static TableInfo GetTableInfo(string placeHolder)
        {
            SyntaxType type = GetSyntaxType(placeHolder);
            if (type != SyntaxType.Table)
            {
                throw new EasyFunctionException(string.Format("{0}: {1}", SwissAddonFramework.Language.LanguageManager.TranslateKey("EVVILIX", "Invalid syntax"), placeHolder));
            }

            // The offsets assume the string is exactly one placeholder. For $[ORDR.DocNum], sep is
            // 6, TableName is Substring(2, 4) = ORDR and FieldName is Substring(7, 6) = DocNum,
            // with the closing ] dropped.
            int sep = placeHolder.IndexOf('.');
            return new TableInfo()
            {
                TableName = placeHolder.Substring(2, sep - 2),
                FieldName = placeHolder.Substring(sep + 1, placeHolder.Length - sep - 2)
            };
        }

        /// <summary>
        /// Analyzes the placeholder and breaks it down into basic information about 
        /// the form field. An exception is thrown if the placeholder is in an 
        /// invalid syntax.
        /// </summary>
        /// <param name="placeHolder"></param>
        /// <returns></returns>
        public static FormInfo GetFormInfo(string placeHolder)
        {
            SyntaxType type = GetSyntaxType(placeHolder);
            if (type != SyntaxType.Form)
            {
                throw new EasyFunctionException(string.Format("{0}: {1}", SwissAddonFramework.Language.LanguageManager.TranslateKey("EVVILIX", "Invalid syntax"), placeHolder));
            }

            FormInfo result = new FormInfo();

            // For $[$38.Price.Currency.2], sep1 = 5, sep2 = 11 and sep3 = 20, giving FieldIndex
            // 38, Column Price, Format Currency and Row 2. sep3 is only read when sep2 was found.
            int sep1 = placeHolder.IndexOf('.');
            int sep2 = placeHolder.IndexOf('.', sep1 + 1);
            int sep3 = placeHolder.IndexOf('.', sep2 + 1);
            result.FieldIndex = placeHolder.Substring(3, sep1 - 3);

            if (sep2 >= 0)
            {
                result.Column = placeHolder.Substring(sep1 + 1, sep2 - sep1 - 1);

                if (sep3 >= 0)
                {
                    result.Format = placeHolder.Substring(sep2 + 1, sep3 - sep2 - 1);
                    // The pattern limits the row part to digits, so int.Parse fails only on a
                    // number too large for an int.
                    result.Row = int.Parse(placeHolder.Substring(sep3 + 1, placeHolder.Length - sep3 - 2));
                }
                else
                {
                    result.Format = placeHolder.Substring(sep2 + 1, placeHolder.Length - sep2 - 2);
                }
            }
            else
            {
                result.Column = placeHolder.Substring(sep1 + 1, placeHolder.Length - sep1 - 2);
            }

            return result;
        }

        /// <summary>
        /// Gets all valid placeholders from the given input
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static List<string> GetPlaceHolders(string input)
        {
            List<string> result = new List<string>();

            Regex rxTable = new Regex(RX_TABLESYNTAX, RegexOptions.IgnoreCase);
            foreach (Match m in rxTable.Matches(input))
            {
                // Add placeholders excluding special and row function placeholders. This function is focused on getting values
                // from data sources.
                if (!SpecialPlaceHolderParser.IsSpecialPlaceHolder(m.Value) && !RowFunctionTokenParser.IsRowFunctionToken(m.Value)) { result.Add(m.Value); }
            }

            Regex rxForm = new Regex(RX_FORMSYNTAX, RegexOptions.IgnoreCase);
            // Form matches are appended after all table matches, so the list is not in text order,
            // and a placeholder used twice appears twice.
            foreach (Match m in rxForm.Matches(input))
            {
                result.Add(m.Value);
            }

            return result;
        }
    }
}
