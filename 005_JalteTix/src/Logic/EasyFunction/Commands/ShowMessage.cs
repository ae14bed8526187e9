/*
 * Shows its one argument in a message box with a translated OK button, after its placeholders are
 * resolved; any exception goes to HandleException.
 */
namespace JalteTix.Logic.EasyFunction.Commands
{
	using SwissAddonFramework.Language;
	using SwissAddonFramework.UI.Dialogs;

	class ShowMessage : CommandBase, ICommand
	{
		const int expectedArgCount = 1;

		public ShowMessage(string args, CustomizeEvent pVal)
			: base(args, pVal, expectedArgCount)
		{
		}

		public override void Execute()
		{
			try
			{
				ValidateArgCount();

				// Passed by ref, so the text shown is the resolved text and not the raw argument.
				ResolvePlaceHolders(ref Args[0]);

				MessageBox.Show(Args[0], LanguageManager.TranslateKey("EVVILIX", "OK"));
			}
			catch (System.Exception e)
			{
				HandleException(e);
			}
		}
	}
}
