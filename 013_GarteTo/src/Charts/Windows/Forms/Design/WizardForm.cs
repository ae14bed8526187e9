using System.Runtime.InteropServices;
using GarteTo.Framework;

namespace GarteTo.Charts.Windows.Forms.Design
{
	/// <summary>
	/// The wizard of the chart designer: makes a new chart from the chart templates.
	/// </summary>
	[ExcludeDocumentation]
	[ComVisible(true)]
	public class WizardForm : GarteTo.Instrumentation.Windows.Forms.Design.WizardForm
	{
	}
}
