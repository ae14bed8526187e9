/*
 * Checks T-SQL for syntax errors without running it. IsValidSQL puts SET NOEXEC ON before the
 * text, so SQL Server compiles the batch but does not execute it. Before the batch is sent, the
 * add-on's $[...] tokens, which SQL Server cannot parse, are wrapped in single quotes so they
 * compile as string literals. Both quoting passes edit one shared StringBuilder in place, and each
 * pass re-scans the current text.
 */
using System;
using System.Data.SqlClient;
using System.Text;
using System.Text.RegularExpressions;

namespace JalteTix.Logic
{
    class SqlParser
    {
        /// <summary>
        /// Row function tokens take one word argument, e.g. $[SUM(LineTotal)]. Matching ignores
        /// case, so $[sum(x)] matches too.
        /// </summary>
        const string RX_COUNT = @"\$\[COUNT\(\w+\)\]";
        const string RX_MIN = @"\$\[MIN\(\w+\)\]";
        const string RX_MAX = @"\$\[MAX\(\w+\)\]";
        const string RX_SUM = @"\$\[SUM\(\w+\)\]";
        const string RX_FIRST = @"\$\[FIRST\(\w+\)\]";
        const string RX_LAST = @"\$\[LAST\(\w+\)\]";
        const string RX_CONCATENATE = @"\$\[CONCATENATE\(\w+\)\]";
        const string RX_LINENUM = @"\$\[LINENUM\]";

        // $[BPL.IDSBOBTF]
        const string RX_TABLESYNTAXGET = @"\$\[\w+\.\w+\]";

        // $[$38.0.U]  user_fields or Standard-UDF
        // $[$38.1.U]
        // Number,Currency,Date,0
        const string RX_FORMSYNTAXGET = @"\$\[\$\w+\.\w+\.(Number|Currency|Date|0)\]";

        /// <summary>
        /// Returns true when the batch compiles. On a SqlException, errorMessage and lineNumber
        /// come from the server. On any other failure, errorMessage is a fixed text and lineNumber
        /// stays 0.
        /// </summary>
        public static bool IsValidSQL(string sql, out string errorMessage, out int lineNumber)
        {
            bool result = false;
            errorMessage = string.Empty;
            lineNumber = 0;

            StringBuilder sb = new StringBuilder("SET NOEXEC ON\r");
            sb.Append(sql);

            // Quote row functions
            QuoteRowFunctionTokens(sb);

            // Quote place holders
            QuotePlaceHolders(sb);

            // Execute statement
            try
            {
                QueryUtils.ExecuteNonQuery(sb.ToString());
                result = true;
            }
            catch (SqlException e)
            {
                errorMessage = e.Message;
                lineNumber = e.LineNumber;
            }
            catch
            {
                errorMessage = "Failed to execute query.";
            }

            return result;
        }

        /// <summary>
        /// Quote row function tokens like [COUNT(Document)] and [LINENUM].
        /// </summary>
        /// <param name="input">The input SB.</param>
        static void QuoteRowFunctionTokens(StringBuilder input)
        {
            QuoteRowFunctionTokens(input, RX_COUNT);
            QuoteRowFunctionTokens(input, RX_MIN);
            QuoteRowFunctionTokens(input, RX_MAX);
            QuoteRowFunctionTokens(input, RX_SUM);
            QuoteRowFunctionTokens(input, RX_FIRST);
            QuoteRowFunctionTokens(input, RX_LAST);
            QuoteRowFunctionTokens(input, RX_CONCATENATE);
            QuoteRowFunctionTokens(input, RX_LINENUM);
        }

        /// <summary>
        /// Quote a row function token.
        /// </summary>
        /// <param name="input">The input sql.</param>
        /// <param name="pattern">The pattern.</param>
        static void QuoteRowFunctionTokens(StringBuilder input, string pattern)
        {
            Regex rx = new Regex(pattern, RegexOptions.IgnoreCase);
            int offset = 0;
            // Matches come from a snapshot of the text, so each index is shifted by offset, which
            // counts the two characters added for each token quoted so far. Example: with tokens
            // at 20 and 40, after the first is quoted the second is found at 42.
            foreach (Match match in rx.Matches(input.ToString()))
            {
                // Only the preceding character is checked. A token at index 0 is never quoted, but
                // user text always follows the prepended SET NOEXEC ON line, so its tokens never
                // start at 0. A token quoted by an earlier pass now has a quote before it and is
                // skipped.
                int index = match.Index + offset;
                // Don't quote if surrounded with single quotes
                if (index > 0 && input[index - 1] != '\'')
                {
                    input.Insert(index, "'");
                    // After the first insert the token has moved one place right, so the closing
                    // quote goes at index + length + 1.
                    input.Insert(index + match.Length + 1, "'");
                    offset += 2;
                }
            }
        }

        /// <summary>
        /// Quote midleware table syntax get and column syntax get calls.
        /// </summary>
        /// <param name="input">The input.</param>
        static void QuotePlaceHolders(StringBuilder input)
        {
            // Follows the same steps as QuoteRowFunctionTokens, turning table references like
            // $[BPL.IDSBOBTF] and form fields such as $[$38.0.Number] into quoted literals.
            QuotePlaceHolders(input, RX_TABLESYNTAXGET);
            QuotePlaceHolders(input, RX_FORMSYNTAXGET);
        }

        static void QuotePlaceHolders(StringBuilder input, string pattern)
        {
            Regex rx = new Regex(pattern, RegexOptions.IgnoreCase);
            int offset = 0;
            foreach (Match match in rx.Matches(input.ToString()))
            {
                int index = match.Index + offset;
                // Don't quote if surrounded with single quotes
                if (index > 0 && input[index - 1] != '\'')
                {
                    input.Insert(index, "'");
                    input.Insert(index + match.Length + 1, "'");
                    offset += 2;
                }
            }
        }
    }
}
