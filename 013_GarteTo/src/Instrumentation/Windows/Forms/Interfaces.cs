using System.Runtime.InteropServices;
using System.Windows.Forms;
using GarteTo.Instrumentation.Model;

namespace GarteTo.Instrumentation.Windows.Forms
{
	/// <summary>
	/// Something that holds an instrument (a widget); design-time editors read the instrument's elements through it.
	/// </summary>
	[ComVisible(true)]
	public interface IInstrumentSource
	{
		Instrument Instrument { get; }
	}

	/// <summary>
	/// A licence provider of the gauge controls.
	/// </summary>
	[ComVisible(true)]
	public class InstrumentationLicenseProvider : GarteTo.Framework.Licensing.GarteToLicenseProvider
	{
	}
}

namespace GarteTo.Instrumentation.Windows.Forms.Design
{
	/// <summary>
	/// A wizard that makes a new instrument from the templates in Path.
	/// </summary>
	[ComVisible(true)]
	public interface IWizard
	{
		string Path { get; set; }

		DialogResult RunWizard();

		Instrument GetInstrument();
	}
}
