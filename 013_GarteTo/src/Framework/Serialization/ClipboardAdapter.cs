using System.IO;

using System.Text;

using System.Windows.Forms;


using System.Collections;

using System.Runtime.InteropServices;



namespace GarteTo.Framework.Serialization

{
	/// <summary>

	/// Provides easy methods for storing and retrieving objects to/from Windows clipboard.

	/// </summary>

	[ExcludeDocumentation]

	[System.Runtime.InteropServices.ComVisible(true)]

	public class ClipboardAdapter

	{



		[XSerializable]

		public ArrayList Elements

		{

			get{ return elements; }

		}



		private ArrayList elements = new ArrayList();

		

		

		/// <summary>

		/// Saves just created ClipboardAdapter to Windows clipboard.

		/// </summary>

		public void SaveToClipboard()

		{

			StringBuilder sb = new StringBuilder();

			StringWriter sw = new StringWriter(sb);

			// The adapter and its Elements are serialized to XML text through
			// XSerializationManager.
			XSerializationManager.Write(this, sw);

			// The XML is stored as plain text, which is why LoadFromClipboard looks for
			// DataFormats.Text.
			Clipboard.SetDataObject(sb.ToString());

		}



		/// <summary>

		/// Loads an instance of the <see cref="ClipboardAdapter"/> class from Windows clipboard.

		/// </summary>

		/// <returns>The loaded instance, or null if the clipboard holds none.</returns>

		public static ClipboardAdapter LoadFromClipboard()

		{

			ClipboardAdapter clipboard = null;

			IDataObject dataObject = null;

			try {	dataObject = Clipboard.GetDataObject(); }

			catch(ExternalException){}// clipboard already used by another program



			if (dataObject != null && dataObject.GetDataPresent(DataFormats.Text))

			{

				StringReader sr = new StringReader((string)dataObject.GetData(DataFormats.Text));

				object result = null;

				// Text that fails to parse, or that parses to another type, results in null rather
				// than an exception.
				try{ result = XSerializationManager.Read(sr); }

				catch{}

				if (result != null && result is ClipboardAdapter) clipboard = (ClipboardAdapter)result;

			}

			return clipboard;

		}

	}

}
