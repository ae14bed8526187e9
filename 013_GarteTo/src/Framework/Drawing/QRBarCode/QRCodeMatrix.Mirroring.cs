namespace GarteTo.Framework.Drawing.QRBarCode
{
	internal partial class QRCodeMatrix
	{
		/// <summary>
		/// Mirror imaging: the symbol is reflected on its main diagonal, which swaps rows and
		/// columns.
		/// </summary>
		protected static void Mirroring()
		{
			for (int i = 0; i < modulesPerSide; i++)
				for (int j = i + 1; j < modulesPerSide; j++)
					Swap(ref matrix[i, j], ref matrix[j, i]);
		}
	}
}
