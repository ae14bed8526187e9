using System.Windows.Forms.Design;

namespace GarteTo.Reporting.View.Design
{
	/// <summary>
	/// The Visual Studio designer of the report viewer: the viewer's own children are not edited
	/// at design time.
	/// </summary>
	internal class ReportViewerDesigner : ControlDesigner
	{
	}
}
