/*
 * Pairs a block's data codewords with its error correction codewords. There are no setters, so
 * both lists start empty and callers fill them through the returned references.
 */
using System.Collections.Generic;

namespace GarteTo.Framework.Drawing.QRBarCode
{
  internal class ErrorCorrectionBlock
  {
    private List<Codeword> dataCodewords = new List<Codeword>();
    private List<Codeword> errorCorrectionCodeword = new List<Codeword>();

    public List<Codeword> DataCodewords
    {
      get
      {
        return this.dataCodewords;
      }
    }

    public List<Codeword> ErrorCorrectionCodeword
    {
      get
      {
        return this.errorCorrectionCodeword;
      }
    }
  }
}
