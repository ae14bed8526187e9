using System;

namespace GarteTo.Reporting.DOM.Olap
{
	/// <summary>
	/// Data of the pivot table's Filter event: a handler sets PassBy to false to leave the current
	/// record out of the table.
	/// </summary>
	public class PivotFilterEventArgs : EventArgs
	{
		private bool passBy = true;

		public bool PassBy
		{
			get { return passBy; }
			set { passBy = value; }
		}
	}
}
