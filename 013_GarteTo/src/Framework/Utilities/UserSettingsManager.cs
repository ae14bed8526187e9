using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace GarteTo.Framework.Utilities
{
	/// <summary>
	/// Keeps where an editor window was, how big, and one number of its own (for example the
	/// selected tab) in the registry, per form type, from one opening to the next.
	/// </summary>
	[ExcludeDocumentation]
	[ComVisible(true)]
	public static class UserSettingsManager
	{
		private static string GetPath(Form form, string name)
		{
			return string.Format("Forms\\{0}\\{1}", form.GetType().FullName, name);
		}

		public static void LoadSettings(Form form)
		{
			string bounds = RegistryAccessor.GetValue(GetPath(form, "Bounds")) as string;
			if (string.IsNullOrEmpty(bounds))
				return;
			string[] parts = bounds.Split(';');
			int x, y, width, height;
			if (parts.Length != 4 || !int.TryParse(parts[0], out x) || !int.TryParse(parts[1], out y)
				|| !int.TryParse(parts[2], out width) || !int.TryParse(parts[3], out height))
				return;
			Rectangle rectangle = new Rectangle(x, y, width, height);
			if (!Screen.GetWorkingArea(rectangle).IntersectsWith(rectangle))
				return;
			form.StartPosition = FormStartPosition.Manual;
			form.Bounds = rectangle;
			if (RegistryAccessor.GetValue(GetPath(form, "Maximized")) as string == bool.TrueString)
				form.WindowState = FormWindowState.Maximized;
		}

		public static void SaveSettings(Form form)
		{
			Rectangle rectangle = form.WindowState == FormWindowState.Normal ? form.Bounds : form.RestoreBounds;
			RegistryAccessor.SetValue(GetPath(form, "Bounds"), string.Format("{0};{1};{2};{3}", rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height));
			RegistryAccessor.SetValue(GetPath(form, "Maximized"), (form.WindowState == FormWindowState.Maximized).ToString());
		}

		/// <summary>
		/// The number saved for the form type, or 0 when none was saved.
		/// </summary>
		public static int LoadParam(Form form)
		{
			int value;
			string text = RegistryAccessor.GetValue(GetPath(form, "Param")) as string;
			return int.TryParse(text, out value) ? value : 0;
		}

		public static void SaveParam(Form form, int value)
		{
			RegistryAccessor.SetValue(GetPath(form, "Param"), value.ToString());
		}
	}
}
