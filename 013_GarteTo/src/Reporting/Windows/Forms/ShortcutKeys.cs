using System.Windows.Forms;

namespace GarteTo.Reporting.Windows.Forms
{
	/// <summary>
	/// Gives the keys of an action's shortcut for the controls that show Keys (the ribbon buttons
	/// and menu items). A Shortcut value is a Keys combination, so the key is the value itself;
	/// Shortcut.None gives no keys.
	/// </summary>
	public class ShortcutKeys
	{
		public Keys this[Shortcut shortcut]
		{
			get { return (Keys)shortcut; }
		}
	}
}
