namespace GarteTo.Reporting.Export.Csv.Adapters
  {
    using GarteTo.Reporting.DOM;
    using System.Drawing;
    using System.Runtime.InteropServices;

  /// <summary>
  /// Base CSV adapter: it exports no text and takes alignment from TextControl.TextAlign. Derived
  /// adapters supply text for specific control types.
  /// </summary>
  [ComVisible(true)]
  public class CsvAdapter
	{
	  /// <summary>
	  /// <b>For internal use only.</b>
	  /// </summary>
	  /// <param name="control">The report control.</param>
	  /// <returns>The text.</returns>
	  public virtual string GetText(GarteTo.Reporting.DOM.ReportControl control)
		{
		  // Control types without a derived adapter export an empty cell.
		  return string.Empty;
		}

          
	  /// <summary>
	  /// <b>For internal use only.</b>
	  /// </summary>
	  /// <param name="control">The report control.</param>
	  /// <returns>The alignment of the control's text.</returns>
	  public virtual ContentAlignment GetAlignment(GarteTo.Reporting.DOM.ReportControl control)
		{
		  return (control as GarteTo.Reporting.DOM.TextControl).TextAlign;
		}
	}
  }
