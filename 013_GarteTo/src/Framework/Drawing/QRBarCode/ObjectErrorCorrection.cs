/*
 * Holds one error-correction table row: total error codewords and per-block layout, read by Logic
 * for padding, blocking and remainders.
 */
using System.Collections.Generic;
namespace GarteTo.Framework.Drawing.QRBarCode
{
	class ObjectErrorCorrection
	{
		int errorCodewords;

		List<ErrorCorrectionPerBlock> errorCorrectionPerBlock = new List<ErrorCorrectionPerBlock>();

		public ObjectErrorCorrection(int errorCodewords, List<ErrorCorrectionPerBlock> errorCorrectionPerBlock)
		{
			this.errorCodewords = errorCodewords;
			// The list is copied, so later changes to the caller's list do not reach this object.
			this.errorCorrectionPerBlock = new List<ErrorCorrectionPerBlock>(errorCorrectionPerBlock);
		}

		public int ErrorCodewords
		{
			get 
			{
				return errorCodewords; 
			}
			set
			{
				errorCodewords = value; 
			}
		}

		public List<ErrorCorrectionPerBlock> ErrorCorrectionPerBlock
		{
			get 
			{
				return errorCorrectionPerBlock; 
			}
		}
	}
}
