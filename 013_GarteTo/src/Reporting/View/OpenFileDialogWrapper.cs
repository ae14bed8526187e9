namespace GarteTo.Reporting.View
{
	/// <exclude/>
	class OpenFileDialogWrapper : SaveFileDialogWrapper
	{
		/// <exclude/>
		protected override System.Windows.Forms.FileDialog CreateDialog()
		{
			return new System.Windows.Forms.OpenFileDialog();
		}
	}
}
