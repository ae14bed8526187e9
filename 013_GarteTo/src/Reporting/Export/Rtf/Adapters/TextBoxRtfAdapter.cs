/*
 * Turns a report text box into RTF in two passes. Render registers the text colour and font family
 * in the RtfFile's lists. CreateRtfString then emits the formatted run and looks the same entries
 * up again, so its \cf and \f numbers point into the colour and font tables the file writes in its
 * header. An empty fill maps to black in both methods, which keeps the two passes in step.
 */
using System.Text;
using System.Runtime.InteropServices;
using GarteTo.Reporting.DOM;
using GarteTo.Framework.Drawing;

namespace GarteTo.Reporting.Export.Rtf.Adapters
{
    /// <summary>
    /// Ĺëĺěĺíň-ŕäŕďňĺđ TextBox
    /// </summary>
    [ComVisible(true)]
    public class TextBoxRtfAdapter : TextControlRtfAdapter
    {
        /// <summary>
        /// Đŕńńňŕâčňü öâĺňŕ
        /// </summary>
        /// <param name="control"></param>
        /// <param name="file"></param>
        public override void Render(ReportControl control, RtfFile file)
        {
            base.Render(control, file);
            TextBox textBox = control as TextBox;
            // A null or empty fill is registered as black, the same choice CreateRtfString makes,
            // so the colour it looks up later is already in the list; control must be a TextBox.
            if (Fill.IsNullOrEmpty(textBox.TextFill))
                file.GetColorIndex(System.Drawing.Color.Black);
            else
                file.GetColorIndex(textBox.TextFill.GetReplaceColor());

            file.GetFontNameIndex(textBox.Font.FamilyName);
        }

        /// <summary>
        /// Ńîçäŕňü RTF-ńňđîęó
        /// </summary>
        /// <param name="control"></param>
        /// <param name="file"></param>
        /// <returns></returns>
        public override string CreateRtfString(ReportControl control, RtfFile file)
        {
            TextBox tb = control as TextBox;

            // The output starts with the text from BeginHyperlink and ends with the text from
            // EndHyperlink, with alignment, indents, font flags and the text in between.
            StringBuilder result = new StringBuilder(BeginHyperlink(control, file));

            result.Append(CreateAlignmentString(tb.TextAlign));
            // Left and right margins become \li and \ri by multiplying by 24/5 and truncating,
            // e.g. a margin of 25 gives \li120.
            result.Append(@"\li" + ((int)(tb.Margins.Left * 24 / 5)).ToString());
            result.Append(@"\ri" + ((int)(tb.Margins.Right * 24 / 5)).ToString());

            if (tb.Font.Bold == FontStyleMode.On)
                result.Append(@"\b");
            if (tb.Font.Italic == FontStyleMode.On)
                result.Append(@"\i");
            if (tb.Font.Underline == FontStyleMode.On)
                result.Append(@"\ul");
            if (tb.Font.Strikeout == FontStyleMode.On)
                result.Append(@"\strike");

            result.Append(@"\f");
            // RtfFile numbers its font table from 1, so the zero-based list position is shifted by
            // one; the first registered family becomes \f1.
            result.Append((file.GetFontNameIndex(tb.Font.FamilyName) + 1).ToString());
            result.Append(@"\fs");
            // \fs counts half-points, so the size is doubled and truncated: 10.5 gives \fs21.
            result.Append(((int)(tb.Font.Size * 2)).ToString());
            result.Append(@"\cf");
            // The \cf number is the colour's position in the list, which is also the order the
            // colour table is written in.
            if (Fill.IsNullOrEmpty(tb.TextFill))
                result.Append(file.GetColorIndex(System.Drawing.Color.Black).ToString());
            else
                result.Append(file.GetColorIndex(tb.TextFill.GetReplaceColor()).ToString());

            // The space ends the last control word, so the text that follows is not read as part
            // of it.
            result.Append(@" ");
            result.Append(RtfAdapter.ConvertString(tb.Text));
            result.Append(EndHyperlink(control));
            return result.ToString();
        }
        
    }
}
