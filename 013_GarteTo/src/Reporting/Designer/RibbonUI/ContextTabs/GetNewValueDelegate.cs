namespace GarteTo.Reporting.Designer.RibbonUI.ContextTabs
{
	/// <summary>
	/// Makes a property's new value from its old value, the value the ribbon item chose and the
	/// item's parameters.
	/// </summary>
	public delegate object GetNewValueDelegate(object oldValue, object value, object parameters);
}
