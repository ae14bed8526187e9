/*
 * Opens a UDT form whose configuration is stored in [@COR_CUSTOM_UDTCONF] under the code in
 * Args[0], and can pre-fill it from a name;value string in Args[1]. After the code is checked, the
 * configuration's parameters are cloned and any matching passed values are applied, ignoring
 * letter case. If any parameter still has no value, a UDTPromptForm asks for the rest and its
 * ParamsSaved event opens the UDTForm. Otherwise the UDTForm starts at once on a new thread.
 */
using System;
using System.Collections.Generic;
using SwissAddonFramework.Language;
using BrilaNix.Data;
using BrilaNix.View;
using System.Threading;
using SwissAddonFramework.UI.Dialogs;
using SwissAddonFramework.UI.Components;

namespace JalteTix.Logic.EasyFunction.Commands
{
    class ShowUDTHandler : CommandBase, ICommand
    {  
        /// <summary>
        /// The base gets zero because Execute counts its own arguments and accepts one or two.
        /// </summary>
        public ShowUDTHandler(string args, CustomizeEvent pVal)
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

                // The code is validated exactly as given; only the optional parameter string is
                // placeholder-resolved.
                ValidateUDTHandlerCode(Args[0]);

                if (Args.Length > 1)
                {
                    ResolvePlaceHolders(ref Args[1]);
                }
                string paramString = Args.Length > 1 ? Args[1] : string.Empty;
                Dictionary<string, string> paramList = GetParameters(paramString);

                ConfigData data = ConfigData.GetByCode(Args[0]);

                Dictionary<string, ConfigData.Parameter> formParameters = data.CloneParameters();
                // assign all passed param values
                foreach (string key in formParameters.Keys)
                {
                    // Keys from GetParameters are lower-cased, so a configured parameter
                    // "CardCode" matches a passed "cardcode" or "CARDCODE".
                    if (paramList.ContainsKey(key.ToLower()))
                    {
                        formParameters[key].Value = paramList[key.ToLower()];
                        formParameters[key].HasValue = true;
                    }
                }

                // Becomes true as soon as one parameter has no value, which means the prompt form
                // is needed.
                bool hasFormParameters = false;
                foreach (ConfigData.Parameter formParam in formParameters.Values)
                {
                    if (!formParam.HasValue)
                    {
                        hasFormParameters = true;
                        break;
                    }
                }

                if (hasFormParameters)
                {
                    UDTPromptForm promptForm = new UDTPromptForm(data, formParameters, null);
                    promptForm.ParamsSaved += PromptForm_ParamsSaved;
                    promptForm.Start();
                }
                else
                {
                    UDTForm form = new UDTForm(data, formParameters, null);
                    Thread thread = new Thread(new ThreadStart(form.Start));
                    thread.Start();
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Throws unless the code exists in the configuration table with U_InActive other than 'Y'.
        /// Single quotes in the code are doubled before it goes into the query text.
        /// </summary>
        private void ValidateUDTHandlerCode(string code)
        {    
            string escapedCode = code == null ? code : code.Replace("'", "''");
            string query = QueryUtils.FormatQuery(string.Format("SELECT TOP 1 [Code] FROM [@COR_CUSTOM_UDTCONF] WHERE [Code] = '{0}' AND ISNULL([U_InActive],'') != 'Y'", escapedCode));
            object result = QueryUtils.ExecuteScalar(query);
            
            if (result == null)
            {
                throw new EasyFunctionException(string.Format("{0}: {1}", LanguageManager.TranslateKey("EVVILIX", "Invalid UDT Handler"), code));
            }        
        }

        /// <summary>
        /// Splits "name;value;name;value" on semicolons and lower-cases the names. An odd number of
        /// entries throws, and for a repeated name only the first value is kept, so "a;1;A;2" gives
        /// a=1.
        /// </summary>
        private Dictionary<string, string> GetParameters(string paramString)
        {
            Dictionary<string, string> paramList = new Dictionary<string, string>();

            if (!string.IsNullOrEmpty(paramString))
            {
                string[] paramSet = paramString.Split(';');
                if (paramSet.Length % 2 != 0)
                {
                    throw new EasyFunctionException(string.Format("{0}: {1}", LanguageManager.TranslateKey("EVVILIX", "Invalid number of parameters"), paramString));
                }
                for (int i = 0; i < paramSet.Length; i += 2)
                {
                    if (!paramList.ContainsKey(paramSet[i].ToLower()))
                    {
                        paramList.Add(paramSet[i].ToLower(), paramSet[i + 1]);
                    }
                }
            }

            return paramList;
        }
        
        /// <summary>
        /// Runs when the prompt form raises ParamsSaved with the completed parameters. It starts
        /// the UDTForm on a new thread, the same way Execute does when no prompt is needed.
        /// </summary>
        void PromptForm_ParamsSaved(ConfigData data, Dictionary<string, ConfigData.Parameter> formParameters)
        {   
            try
            {
                UDTForm form = new UDTForm(data, formParameters, null);
                Thread thread = new Thread(new ThreadStart(form.Start));
                thread.Start();
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }
    }
}
