/*
 * Stores images as base64 text inside one XML element and rebuilds them from it. Serialize writes
 * metafiles from their raw enhanced metafile bytes taken through GDI, and other images through the
 * Image type converter's byte array. If that converter throws an ExternalException, a Bitmap copy
 * is written instead. Deserialize reads the element's text, decodes it and loads an Image from a
 * memory stream.
 */
using System;
using System.IO;
using System.Xml;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace GarteTo.Framework.Serialization
{
	/// <summary>
	/// Сериализатор для Image
	/// </summary>
	[ExcludeDocumentation]
    [ComVisible(true)]
    public class ImageSerializer : XSerializer
	{
		[DllImport("gdi32", EntryPoint = "GetEnhMetaFileBits")]
		public static extern int GetEnhMetaFileBits(int hemf, int cbBuffer, byte[] lpbBuffer);

		[DllImport("gdi32")]
		private static extern bool DeleteEnhMetaFile(IntPtr hemf);
		/// <summary>
		/// Возвращает поддерживаемый сериализатором режим сериализации
		/// </summary>
		/// <returns>Элемент</returns>
		public override XSerializeMode GetSerializeMode()
		{
			return XSerializeMode.Element;
		}

		/// <summary>
		/// Десериализовать объект из XML
		/// </summary>
		/// <param name="target">Целевой объект</param>
		/// <param name="reader">XML</param>
		/// <param name="type">Тип</param>
		/// <param name="manager">Менеджер сериализации</param>
		public override void Deserialize(ref object target, XmlReader reader, Type type, XSerializationManager manager)
		{
			// Скипаем элемент
			reader.Read();
			// The Read call above moves past the start tag, so ReadString returns the base64 text
			// content of the element.
			string stringValue	= reader.ReadString();
			byte[] imageBytes	= Convert.FromBase64String(stringValue);
    
			MemoryStream ms = new MemoryStream(imageBytes);

			// Image.FromStream needs its stream to stay open for the image's lifetime, so ms is
			// handed over with the image and not disposed here.
			target = Image.FromStream(ms);
		}

		/// <summary>
		/// Сериализовать объект в XML
		/// </summary>
		/// <param name="target">Целевой объект</param>
		/// <param name="writer">XML</param>
		/// <param name="manager">Менеджер сериализации</param>
		public override void Serialize(object target, XmlWriter writer, XSerializationManager manager)
		{
			Image image = (Image) target;
			
			if (image is Metafile)
			{
				this.SerializeMetafile(image, writer);
			}
			else
			{
				// Иначе сериализуем базирующийся на потоке в Base64
				try
				{
					WriteImage(writer, image);				
				}
				catch (ExternalException)
				{
					// When GDI+ cannot save the image in its own format, a Bitmap copy of the same
					// pixels is written instead.
					using (Image bitmap = new Bitmap(image))
					{
						WriteImage(writer, bitmap);				
					}
				}
			}
		}

		private static void WriteImage(XmlWriter writer, Image image)
		{
			TypeConverter converter = TypeDescriptor.GetConverter(typeof(Image));				
			byte[] imageBytes = (byte[]) converter.ConvertTo(image, typeof(byte[]));
			
			writer.WriteBase64(imageBytes, 0, imageBytes.Length); 
		}

		private void SerializeMetafile(object target, XmlWriter writer)
		{
			// GetHenhmetafile leaves the Metafile it is called on unusable, so a clone is used and
			// the caller's image stays valid.
			using (Metafile metafile = (Metafile) (target as Metafile).Clone())
			{
				IntPtr hInst = metafile.GetHenhmetafile();
				try
				{
					int hEmf = hInst.ToInt32();
					// A call with zero size and a null buffer returns the byte count needed, and
					// the second call fills a buffer of that size.
					int metafileByteCount = GetEnhMetaFileBits(hEmf, 0, null);
					byte[] metafileStream = new byte[metafileByteCount];
					if (GetEnhMetaFileBits(hEmf, metafileByteCount, metafileStream) <= 0)
						throw new SystemException("MetafileSerializeCrash");
					MemoryStream ms = new MemoryStream();
					ms.Write(metafileStream, 0, metafileByteCount);
					// GetBuffer can be longer than the data, so only Length bytes are written.
					writer.WriteBase64(ms.GetBuffer(), 0, (int) ms.Length);		
				}
				finally
				{
					// Runs whether or not writing succeeded, so the handle from GetHenhmetafile is
					// released every time.
					DeleteEnhMetaFile(hInst);
				}
			}
		}

	}
}
