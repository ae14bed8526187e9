namespace GarteTo.Reporting.DOM.Olap
{
	public delegate void CellCreatingEventHandler(object sender, CellCreatingEventArgs e);
}
