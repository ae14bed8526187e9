using System.IO;
using System.Runtime.InteropServices;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Localization;

namespace GarteTo.Framework.Export
{
	/// <summary>
	/// Saves a picture to a file format: the picture is painted by a callback on a graphic stream
	/// of the format. Size is the picture's size in the internal unit.
	/// </summary>
	[ComVisible(true)]
	public abstract class Export
	{
		/// <summary>
		/// Paints the picture on the stream.
		/// </summary>
		public delegate void PaintCallBack(GraphicStream stream);

		/// <summary>
		/// The file dialog filter of the format.
		/// </summary>
		public abstract string Filter { get; }

		public abstract string Description { get; }

		public abstract void Save(Stream stream, PaintCallBack paintMethod, Vector size);

		public void Save(string fileName, PaintCallBack paintMethod, Vector size)
		{
			using(FileStream stream = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite))
				Save(stream, paintMethod, size);
		}

		protected string GetAllFilesFilter()
		{
			return Language.CurrentLanguage.GetString("GarteTo.Framework.Export", "AllFilesFilter", "All files (*.*)|*.*");
		}

		public override string ToString()
		{
			return Description;
		}
	}
}
