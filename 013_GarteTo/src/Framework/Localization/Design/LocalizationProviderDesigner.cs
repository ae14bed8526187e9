/*
 * Design-time designer for LocalizationProvider. It opens the localization file editor from a Run
 * Designer verb and from the default action, then writes the edited file back to the provider's
 * Path when the dialog returns OK.
 */
using System;

using System.Windows.Forms;

using GarteTo.Framework.Localization;

using System.ComponentModel.Design;



namespace GarteTo.Framework.Localization.Design

{

	/// <summary>

	/// Defines a base Designer class for the <see cref="LocalizationProvider"/> class.

	/// </summary>

	internal class LocalizationProviderDesigner: ComponentDesigner

	{

		/// <summary>
		/// Static, so the last section shown is kept across all designer instances; it is passed by
		/// reference so the dialog can update it.
		/// </summary>
		private static string CurrentSection = "";



		public override DesignerVerbCollection Verbs 

		{ 

			get

			{ 

				DesignerVerb[] verbs = new DesignerVerb[]{

					new DesignerVerb("Run Designer", new EventHandler(RunDesigner))};

				return new DesignerVerbCollection(verbs); 

			} 

		}



		private void RunDesigner(object sender, EventArgs e)

		{

			ExecuteDesigner();

		}



		/// <summary>

		/// Invokes the designer's default action.

		/// </summary>

		public override void DoDefaultAction() { ExecuteDesigner(); }



		private void ExecuteDesigner()

		{

			LocalizationProvider provider = Component as LocalizationProvider;

			// Without a localization file there is nothing to edit, so an error box is shown
			// instead.
			if (provider.LocalizationFile != null)

			{

				if (LocalizationFileDesignerForm.ShowDialog(provider.LocalizationFile, ref CurrentSection) == DialogResult.OK)

				{

					provider.LocalizationFile.Write(provider.Path);

				}

			}

			else 

			{

				MessageBox.Show("Localization file is not set", "Localization file editor", MessageBoxButtons.OK, MessageBoxIcon.Error);

			}

		}

	}

}
