// The viewer's cursors: the standard WinForms cursor closest to each tool.
using System.Windows.Forms;

namespace GarteTo.Reporting.View
{
	/// <summary>
	/// The mouse cursors of the viewer's tools.
	/// </summary>
	internal static class ReportCursors
	{
		internal static Cursor Pan { get { return Cursors.Hand; } }
		internal static Cursor PanPressed { get { return Cursors.SizeAll; } }
		internal static Cursor ZoomIn { get { return Cursors.Cross; } }
		internal static Cursor ZoomOut { get { return Cursors.Cross; } }
		internal static Cursor DynamicZoom { get { return Cursors.SizeNS; } }
		internal static Cursor WindowZoom { get { return Cursors.Cross; } }
		internal static Cursor Pen { get { return Cursors.Cross; } }
		internal static Cursor Drag { get { return Cursors.SizeAll; } }
		internal static Cursor InsertNo { get { return Cursors.No; } }
		internal static Cursor InsertBefore { get { return Cursors.PanNorth; } }
		internal static Cursor InsertInto { get { return Cursors.Arrow; } }
		internal static Cursor InsertBehind { get { return Cursors.PanSouth; } }
	}
}
