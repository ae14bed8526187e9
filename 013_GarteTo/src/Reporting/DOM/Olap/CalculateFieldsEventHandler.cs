namespace GarteTo.Reporting.DOM.Olap
{
	public delegate void CalculateFieldsEventHandler(object sender, CalculateFieldsEventArgs e);
}
