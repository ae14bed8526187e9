/*
 * Shows the contents of EasyFunctionDictionary in a message box with an OK button. The single
 * argument, after placeholders are resolved, chooses what to show. An empty argument lists every
 * key with its value, one per line, under a heading, while a key name shows only that entry. An
 * empty dictionary or a missing key gives a one-line message instead.
 */
using System;
using System.Linq;
using System.Text;
using SwissAddonFramework.Language;
using SwissAddonFramework.UI.Dialogs;

namespace JalteTix.Logic.EasyFunction.Commands
{
    class ViewData : CommandBase, ICommand
    {
        const int expectedArgCount = 1;

        public ViewData(string args, CustomizeEvent pVal)
            : base(args, pVal, expectedArgCount)
        {
        }

        public override void Execute()
        {
            try
            {
                ValidateArgCount();
                ResolvePlaceHolders(ref Args[0]);

                StringBuilder sb = new StringBuilder();
                EasyFunctionDictionary dictionary = EasyFunctionDictionary.GetInstance();

                if (string.IsNullOrEmpty(Args[0]))
                {
                    string[] keys = dictionary.GetAllKeys();
                    if (keys.Length > 0)
                    {
                        sb.AppendLine(string.Format("{0}:", LanguageManager.TranslateKey("EVVILIX", "Current dictionary values")));
                        foreach (string key in keys)
                        {
                            // Each line reads key = value, for example Total = 15.5, using the
                            // value's string form.
                            sb.AppendLine(string.Format("{0} = {1}", key, dictionary.GetValue(key)));
                        }
                    }
                    else
                    {
                        sb.Append(string.Format("{0}.", LanguageManager.TranslateKey("EVVILIX", "There are no values in the dictionary")));
                    }
                }
                else
                {
                    if (dictionary.ContainsKey(Args[0]))
                    {
                        sb.AppendLine(string.Format("{0} = {1}", Args[0],dictionary.GetValue(Args[0])));
                    }
                    else
                    {
                        // The message is built from the translated text followed by the requested
                        // key in quotes.
                        sb.Append(string.Format("{0} \"{1}\".", LanguageManager.TranslateKey("EVVILIX", "The dictionary does not contain a value for"), Args[0]));
                    }
                }

                MessageBox.Show(sb.ToString(), LanguageManager.TranslateKey("EVVILIX", "OK"));
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }
    }
}
