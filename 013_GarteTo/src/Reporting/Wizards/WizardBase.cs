/*
 * Base for report wizards: BuildTemplate resets the name table and then runs the subclass's
 * InternalBuildTemplate, during which CheckName hands out unique identifier-safe names. Register
 * fills the static list of wizard types once, and CreateWizard builds any listed subclass.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using GarteTo.Framework;
using GarteTo.Reporting.DOM;
using GarteTo.Reporting.Designer;

namespace GarteTo.Reporting.Wizards
{
	[NeedRegister]
	abstract public class WizardBase
	{
		abstract public DialogResult ShowDialog(Form owner, IReportDesignerService rds);
		abstract protected Document InternalBuildTemplate();

		public Document BuildTemplate()
		{
			// Clearing first makes names unique only within a single template build.
			names.Clear();
			return InternalBuildTemplate();
		}

		Hashtable names = new Hashtable();

		internal string CheckName(string name)
		{
			name = PrepareName(name);
			int counter = 1;
			string suffix="";
			// Example: "Sales Total" becomes "Sales_Total"; if that is taken, "Sales_Total1", then
			// "Sales_Total2" are tried.
			while (names.Contains(name+suffix))
			{
				suffix = counter.ToString();
				counter++;
			}
			names.Add(name+suffix,name+suffix);
			return name+suffix;
		}

		static protected string PrepareName(string name)
		{
			System.Text.StringBuilder str = new System.Text.StringBuilder(name);
			for (int i=0;i<str.Length;i++)
			{
				if (!Char.IsLetterOrDigit(str[i]))
					str[i] = '_';
			}
			return str.ToString();
		}

		static public readonly ArrayList WizardTypes = new ArrayList();

		static public void RegisterWizardType(Type wizardType)
		{
			WizardTypes.Add(wizardType);
		}

		static bool isRegistered = false;
		static public void Register()
		{
			lock (WizardTypes)
			{
				// The flag is checked under the lock, so repeated calls add the three types only
				// once.
				if (isRegistered)
					return;
				isRegistered = true;
				RegisterWizardType(typeof(BlankReportWizard));
				RegisterWizardType(typeof(StandardWizard));
                RegisterWizardType(typeof(PivotTableWizard.PivotTableWizard));
			}
		}

		static public WizardBase CreateWizard(Type wizardType)
		{
			if (!wizardType.IsSubclassOf(typeof(WizardBase)))
				throw ExceptionBuilder.WrongType(wizardType.Name);
			// The type needs a public parameterless constructor, or GetConstructor returns null
			// and the call fails.
			return (WizardBase)wizardType.GetConstructor(new Type[0]).Invoke(null);
		}
	}
}
