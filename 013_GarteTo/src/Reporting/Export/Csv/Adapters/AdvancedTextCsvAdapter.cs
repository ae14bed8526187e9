namespace GarteTo.Reporting.Export.Csv.Adapters
  {
    using GarteTo.Reporting.DOM;
    using System.Runtime.InteropServices;

  [ComVisible(true)]
  public class AdvancedTextCsvAdapter : CsvAdapter
	{
	  /// <summary>
	  /// <b>For internal use only.</b>
	  /// </summary>
	  /// <param name="control">The report control.</param>
	  /// <returns>The control's text.</returns>
	  public override string GetText(GarteTo.Reporting.DOM.ReportControl control)
		{
            // Each \r\n pair becomes one space so the text stays on one CSV line, for example
            // "A\r\nB" becomes "A B". Lone \r or \n are left as they are.
            return (control as AdvancedText).GetFormattedText().ToString().Replace("\r\n", " ");
		}
	}
  }
