/*
 * Wraps an iTextSharp writer with a font factory and a cache of PdfTemplate objects keyed by
 * picture, so pictures with equal size, layout and image content can share one template. Callers
 * look up a template with GetPictureTemplate and register one with AddPictureTemplate.
 */
using System;
using System.Collections.Generic;
using System.Text;

using iTextSharp.text.pdf;
using System.Runtime.InteropServices;

namespace GarteTo.Reporting.Export.Pdf.Writer
{
    [ComVisible(true)]
    public class PdfWriter
	{
        /// <summary>
        /// Stays null until assigned through Writer, because the constructor only creates the font
        /// factory.
        /// </summary>
        private iTextSharp.text.pdf.PdfWriter _writer;

        private FontFactory factory;

        private Dictionary<String, PdfTemplate> imageTemplates = new Dictionary<string, PdfTemplate>();

		public PdfWriter()
		{
            factory = new FontFactory();
		}

        public iTextSharp.text.pdf.PdfWriter Writer
        {
            get { return _writer; }
            set { _writer = value; }
        }

        /// <summary>
        /// Возвращает фабрика шрифта конкретного типа - DefaultFontFactory или AsianFontFactory
        /// </summary>
        internal FontFactory FontFactory
        {
            get { return factory;}
            set { factory = value;}
        }

        /// <summary>
        /// Возвращает шаблон, созданный для картинки
        /// </summary>
        /// <param name="picture">Картинка, для которой создан шаблон</param>
        /// <returns>PdfTemplate или null</returns>
        public PdfTemplate GetPictureTemplate(GarteTo.Reporting.DOM.Picture picture)
        {
            PdfTemplate result;
            // An unseen key leaves result null, which the caller receives.
            imageTemplates.TryGetValue(GetPictureHash(picture), out result);

            return result;
        }

        /// <summary>
        /// Создает шаблон для картинки
        /// </summary>
        public void AddPictureTemplate(GarteTo.Reporting.DOM.Picture picture, PdfTemplate template)
        {
            String key = GetPictureHash(picture);

            // The first template stored for a key is kept, and later ones for an equal picture are
            // ignored instead of throwing.
            if (!imageTemplates.ContainsKey(key))
                imageTemplates.Add(key, template);
        }

        /// <summary>
        /// Вычисляет хэш картинки по размеру, параметрам и содержимому
        /// </summary>
        private string GetPictureHash(GarteTo.Reporting.DOM.Picture picture)
        {
            StringBuilder hash = new StringBuilder();

            // A null picture produces a key with no parts, so every null picture maps to one
            // entry.
            if (picture != null)
            {
                // For a 100 by 50 picture the key begins "100x50;", followed by the size mode, the
                // alignment and the digest.
                hash.AppendFormat("{0}x{1}", picture.Size.Width, picture.Size.Height);
                hash.Append(";");

                hash.Append(picture.SizeMode);
                hash.Append(";");

                hash.Append(picture.ImageAlign);
                hash.Append(";");

                if (picture.Image != null)
                {
                    System.Drawing.ImageConverter converter = new System.Drawing.ImageConverter();

                    // The image is converted to bytes so that its content, not the object
                    // reference, drives the digest.
                    byte[] imageBytes = converter.ConvertTo(picture.Image, typeof(byte[])) as byte[];

                    System.Security.Cryptography.MD5CryptoServiceProvider md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();

                    byte[] md5Hash = md5.ComputeHash(imageBytes);

                    hash.Append(Convert.ToBase64String(md5Hash));
                }
            }

            return hash.ToString();
        }
	}
}
