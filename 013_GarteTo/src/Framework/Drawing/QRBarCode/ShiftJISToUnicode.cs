/*
 * Answers kanji queries from a shared static table keyed by the value passed as unicode.
 */
using System.Collections.Generic;

namespace GarteTo.Framework.Drawing.QRBarCode
{
  internal partial class ShiftJISToUnicode
  {
    private static Dictionary<int, int> JIStoUnicode;

    internal static bool IsKanjiSymbol(int unicode)
    {
      return ShiftJISToUnicode.JIStoUnicode.ContainsKey(unicode);
    }

    /// <summary>
    /// Returns the stored value as the Shift JIS code, and throws the ExceptionBuilder error for a
    /// key missing from the table; IsKanjiSymbol tests the same key without throwing.
    /// </summary>
    internal static int GetShiftJISFromUnicode(int unicode)
    {
      int result;
      if (!ShiftJISToUnicode.JIStoUnicode.TryGetValue(unicode, out result))
        throw ExceptionBuilder.GetKanjiSymbolJISCode(unicode.ToString());
      return result;
    }
  }
}
