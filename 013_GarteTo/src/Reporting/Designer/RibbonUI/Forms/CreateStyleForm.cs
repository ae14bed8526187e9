using Style = GarteTo.Reporting.DOM.Style;

namespace GarteTo.Reporting.Designer.RibbonUI.Forms
{
	/// <summary>
	/// Shows a new style taken from the selection before it joins the style sheet: its name and
	/// its properties in a property grid. OK keeps them (the caller adds the style), Cancel drops
	/// it.
	/// </summary>
	internal class CreateStyleForm : GarteTo.Reporting.Export.DefaultOptionDialog
	{
		public CreateStyleForm(Style style) : base(style)
		{
			Text = "Create Style";
		}
	}
}
