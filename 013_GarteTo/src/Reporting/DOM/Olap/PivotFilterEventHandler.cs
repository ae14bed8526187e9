namespace GarteTo.Reporting.DOM.Olap
{
	public delegate void PivotFilterEventHandler(object sender, PivotFilterEventArgs e);
}
