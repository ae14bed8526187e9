namespace GarteTo.Framework.Drawing.QRBarCode
{
	/// <summary>
	/// Represents error correction correctionSettings per block.
	/// </summary>
	internal class ErrorCorrectionPerBlock
	{
		//Number of error correction blocks
		int errorBlocks;		
		/// <summary>
		/// Holds two entries for one group or four for two groups, for example {2, 15, 2, 16}.
		/// </summary>
		int[] codePerBlock;

		/// <summary>
		/// Creates a <see cref="ErrorCorrectionPerBlock"/> class.
		/// </summary>
		/// <param name="errorBlocks">Number of error correction blocks</param>
		/// <param name="codePerBlock">Number of data blocks and codewords per block of group 1 and, optionally, of group 2</param>
		public ErrorCorrectionPerBlock(int errorBlocks, params int[] codePerBlock)
		{
			this.errorBlocks = errorBlocks;
			// A params array is stored as passed, so an array given by the caller is shared with
			// this object, not copied.
			this.codePerBlock = codePerBlock;
		}
	
		/// <summary>
		/// Gets or sets number of error correction blocks.
		/// </summary>
		public int ErrorBlocks
		{
			get { return errorBlocks; }
			set { this.errorBlocks = value; }
		}

		/// <summary>
		/// Get codewords per blocks
		/// Dim0 - firstNumberOfDataBlocks,
		/// Dim1 - firstNumberOfCodewordsPerBlock,
		/// Dim2 - secondNumberOfDataBlocks,
		/// Dim3 secondNumberOfCodewordsPerBlock
		/// </summary>
		public int[] CodePerBlock
		{
			get { return codePerBlock; }
		}
	}	
}
