/*
 * Runs a scalar SQL query taken from its arguments and keeps the result in QueryResult. With one
 * argument, that argument is the query. With two, the first is a dictionary key and the second the
 * query, and the result is also stored in EasyFunctionDictionary under that key. SetValue also
 * creates this command to evaluate inline sqlquery("...") values.
 */
using System;
using System.Data.Common;
using SwissAddonFramework;
using SwissAddonFramework.Language;

namespace JalteTix.Logic.EasyFunction.Commands
{
    class SQLQuery : CommandBase, ICommand
    {
        /// <summary>
        /// Starts as an empty string and keeps that value when ExecuteScalar returns null, so
        /// callers get an empty string rather than null. A decimal result is kept as a decimal; any
        /// other result is stored as its string form.
        /// </summary>
        private object queryResult = string.Empty;
       
        public object QueryResult
        {  
            get { return queryResult; }
        }

        public SQLQuery(string args, CustomizeEvent pVal)
            : base(args, pVal, 0)
        {
        }

        public override void Execute()
        {
            try
            {
                if (Args.Length < 1 || Args.Length > 2)
                {
                    throw new EasyFunctionException(LanguageManager.TranslateKey("EVVILIX", "Invalid number of arguments"));
                }

                int sqlQueryIndex = Args.Length == 1 ? 0 : 1;

                // replace variables/placeholders
                ResolvePlaceHolders(ref Args[sqlQueryIndex]);

                // execute SQL query
                try
                {
                    object sqlResult = QueryUtils.ExecuteScalar(Args[sqlQueryIndex]);
                    if (sqlResult != null)
                    {
                        if (sqlResult.GetType() == typeof(decimal))
                        {
                            this.queryResult = (decimal)sqlResult;
                        }
                        else
                        {
                            this.queryResult = sqlResult.ToString();
                        }
                    }
                }
                catch(DbException ex)
                {
                    ModuleUtils.Log(ex);
                    throw new EasyFunctionException(ex.Message);
                }

                // if specified, set value to dictionary
                if (Args.Length == 2)
                {
                    ResolvePlaceHolders(ref Args[0]);
                    EasyFunctionDictionary.GetInstance().SetValue(Args[0], queryResult);
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }        
    }
}
