using GarteTo.Reporting.Designer;

namespace GarteTo.Reporting.DOM.Design
{
	/// <summary>
	/// A window of the report designer (form, property grid, trees, error list) that follows the
	/// designer's document and selection. The designer calls UpdateTool after each change.
	/// </summary>
	public interface IDesignerTool
	{
		void UpdateTool(DesignerToolArgs args);
		void SetStatusText(string text);
	}
}
