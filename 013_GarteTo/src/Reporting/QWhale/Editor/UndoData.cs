/*
 * Holds one undo record: which operation ran, its payload and position, plus update bookkeeping
 * fields that callers fill in after construction.
 */
using System.Xml.Serialization;
using System.Windows.Forms;
using System.Drawing.Design;
using GarteTo.Reporting.QWhale.Syntax;
using global::QWhale.Editor;
using GarteTo.Reporting;

namespace GarteTo.Reporting.QWhale.Editor
{
	public class UndoData
	{
		public UndoOperation Operation;
		public UpdateReason Reason;
		public int UpdateCount;
		public UndoFlags UndoFlag;
		public object Data;
		public System.Drawing.Point Position;

		public UndoData(UndoOperation operation, object data)
		{
			Operation = operation;
			Data = data;
			// Reason starts as Other until a caller assigns a more specific one.
			Reason = UpdateReason.Other;
		}
	}
}
