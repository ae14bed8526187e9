/*
 * Holds an optional System.Drawing.Image for designer editing and serialization, and disposes it
 * when the wrapper is disposed.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Runtime.InteropServices;

using GarteTo.Framework.Serialization;

namespace GarteTo.Instrumentation.Model
{
	/// <summary>
	/// Encapsulates a 
	/// <see cref="System.Drawing.Image">Image</see> 
	/// object.
	/// </summary>
	[ComVisible(true)]
	public class ImageWrap : IDisposable
	{
		public ImageWrap()
		{
		}

		/// <summary>
		/// The bitmap is stored as given, so disposing this wrapper disposes the caller's bitmap.
		/// </summary>
		public ImageWrap(Bitmap bitmap)
		{
			image = bitmap;
		}

		private Image image = null;
		[DefaultValue(null)]
		[Category("Appearance")]
		[XSerializable]
		[Editor(typeof(ImageEditor), typeof(UITypeEditor))]
		public Image Image
		{
			get { return image; }
			// Replacing the image does not dispose the previous one; only the image held when
			// Dispose runs is released.
			set { image = value; }
		}

		/// <summary>
		/// Disposes an image.
		/// </summary>
		public void Dispose()
		{
			if (image != null)
				image.Dispose();
		}
	}
}
