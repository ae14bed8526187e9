/*
 * Runs EasyFunction rules and single commands, and turns their failures into feedback for the
 * user. An EasyFunctionException is shown in a message box and not rethrown. Any other exception
 * is logged and reported in the status bar, and only ExecuteCommand rethrows it. Every rule run
 * ends by unfreezing the event's form.
 */
using System;
using System.Text;

namespace JalteTix.Logic.EasyFunction
{
	using SwissAddonFramework.Language;
	using SwissAddonFramework.Messaging;
	using SwissAddonFramework.UI.Dialogs;

	public class EasyFunctionExecutor
	{
		/// <summary>
		/// An unknown rule name is only logged and reported in the status bar; nothing is thrown to
		/// the caller.
		/// </summary>
		public static void ExecuteRule(string ruleName, CustomizeEvent pVal)
		{
			var rule = EasyFunctionRule.GetByName(ruleName);
			if (rule != null)
			{
				ExecuteRule(rule, pVal);
			}
			else
			{
				var msg = string.Format("{0}: \"{1}\"",
					LanguageManager.TranslateKey("EVVILIX", "Invalid EasyFunction Rule"),
					ruleName);
				ModuleUtils.Log(msg);
				StatusBar.WriteError(msg.ToString());
			}
		}

		public static void ExecuteCommand(string commandName, string args, CustomizeEvent pVal)
		{
			var command = (ICommand)null;
			try
			{
				command = CommandFactory.CreateCommand(commandName, args, pVal);

				if (command == null)
				{
					var msg = string.Format("{0}: \"{1}\"",
						LanguageManager.TranslateKey("EVVILIX", "Invalid command"),
						commandName);
					// Thrown inside the try, so the catch below reports an unknown command the
					// same way as a command's own EasyFunctionException, in a message box.
					throw new EasyFunctionException(msg);
				}

				// The form is set before Execute, so the command runs against the form of the
				// event.
				command.SetSAPForm(pVal.Form);
				command.Execute();
			}
			catch (EasyFunctionException ex)
			{
				var msg = new StringBuilder();
				msg.Append(string.Format("{0}: \"{1}\"\n",
					LanguageManager.TranslateKey("EVVILIX", "Error in EasyFunction command"),
					commandName));
				msg.Append(ex.Message);
				ModuleUtils.Log(msg.ToString(), ex);
				MessageBox.Show(msg.ToString(), "OK");
			}
			catch (Exception ex)
			{
				var msg = string.Format("{0}: \"{1}\"",
					LanguageManager.TranslateKey("EVVILIX", "Error in command"),
					commandName);
				ModuleUtils.Log(msg, ex);
				StatusBar.WriteError(string.Format("{0}. {1}.", msg, LanguageManager.TranslateKey("EVVILIX", "See log for more info")));
				// The error is rethrown after it is logged and reported, so the caller still sees
				// it.
				throw;
			}
		}

		internal static void ExecuteRule(EasyFunctionRule rule, CustomizeEvent pVal)
		{
			try
			{
				rule.Execute(pVal);
			}
			catch (EasyFunctionException efe)
			{
				var msg = new StringBuilder();
				if (rule != null)
				{
					msg.Append(string.Format("{0}: \"{1}\"\n",
						LanguageManager.TranslateKey("EVVILIX", "Error in EasyFunction rule"),
						rule.RuleName));
				}
				msg.Append(efe.Message);
				ModuleUtils.Log(msg.ToString(), efe);
				MessageBox.Show(msg.ToString(), LanguageManager.TranslateKey("EVVILIX", "OK"));
			}
			catch (Exception e)
			{
				var msg = new StringBuilder();
				if (rule != null)
				{
					msg.Append(string.Format("{0}: \"{1}\"",
						LanguageManager.TranslateKey("EVVILIX", "Error in EasyFunction rule"),
						rule.RuleName));
				}
				ModuleUtils.Log(msg.ToString(), e);
				StatusBar.WriteError(string.Format("{0}. {1}.", msg.ToString(), LanguageManager.TranslateKey("EVVILIX", "See log for more info")));
			}
			finally
			{
				// Runs after success and after either catch, so a form the rule froze is not left
				// frozen when the rule fails. A null event or form is skipped.
				if (pVal != null && pVal.Form != null)
				{
					pVal.Form.Freeze(false);
				}
			}
		}
	}
}
