using System.Windows.Forms;

namespace GarteTo.Framework.Windows.Forms
{
	/// <summary>
	/// A form an editor action opens; the members forward to the Form methods of the same name.
	/// </summary>
	public interface IFormBase
	{
		void Show();
		void Show(IWin32Window owner);
		DialogResult ShowDialog();
		DialogResult ShowDialog(IWin32Window owner);
		void Close();
	}
}
