/*
 * Writes either a literal or a query result into the form field named in Args[0] at CurrentRow.
 * After placeholders are resolved, a value that starts with sqlquery(" in any letter case is
 * treated as an inline query: the wrapper is stripped and a nested SQLQuery runs against the same
 * form.
 */
using System;

namespace JalteTix.Logic.EasyFunction.Commands
{
    class SetValue : CommandBase, ICommand
    {
        const int expectedArgCount = 2;

        public SetValue(string args, CustomizeEvent pVal)
            : base(args, pVal, expectedArgCount)
        {
        }

        public override void Execute()
        {
            try
            {
                ValidateArgCount();
                CheckFormIsValid();

                // resolve variables
                ResolvePlaceHolders(ref Args[1]);

                object result = string.Empty;
                if (Args[1].ToLower().StartsWith("sqlquery(\""))
                {
                    // Removes the 10 characters of sqlquery(" and the closing two, so
                    // sqlquery("SELECT 1") gives SELECT 1.
                    string query = Args[1].Substring(10, Args[1].Length - 12);
                    SQLQuery sqlQuery = new SQLQuery(query, pVal);  
                    sqlQuery.SetSAPForm(this.SAPForm);
                    sqlQuery.Execute();
                    result = sqlQuery.QueryResult;
                }
                else
                {
                    result = Args[1];
                }

                FormDataHelper.SetFormData(this.SAPForm, CurrentRow, Args[0], result);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }
    }
}
