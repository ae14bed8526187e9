using System;
using System.Text;
using System.ComponentModel.Design;
using Microsoft.VisualBasic;
using System.IO;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using GarteTo.Reporting.Components;
using GarteTo.Reporting.DOM;
using GarteTo.Framework.Drawing;
using GarteTo.Framework;

namespace GarteTo.Reporting.Export.Rtf.Adapters
{
    /// <summary>
    /// Базовый класс для адаптеров сладки rtf.
    /// </summary>    
    [ComVisible(true)]
    public abstract class RtfAdapter
    {
        /// <summary>
        /// Генерирует предобразование относительных размеров в экранном представлении
        /// в абсолютные размеры в rtf-представлении.
        /// </summary>
        /// <param name="x">x</param>
        /// <returns>x*26/5, усечённое до кратного 10.</returns>
        protected static int Round(double x)
        {
            // Truncates toward zero to a multiple of 10, so 100 gives 520 and 7 gives 30 (36.4
            // becomes 3.6, then 3, then 30).
            return 10 * (int)(x * 26.0 / 5.0 / 10.0);
        }

        /// <summary>
        /// Подменяет в строке специальные символы на их rft-представление.
        /// </summary>
        /// <param name="text">Обрабатываемая строка.</param>
        public static string ConvertString(string text)
        {
            StringBuilder s = new StringBuilder();
            // A null text throws here, since foreach needs an instance; an empty text returns an
            // empty string.
            foreach (char ch in text)
            {
                switch (ch)
                {
                    case '\\':
                        s.Append(@"\\");
                        break;
                    case '\n':
                        s.Append(@"\line ");
                        break;
                    case '\t':
                        // A tab becomes one space, so tab stops are not kept.
                        s.Append(" ");
                        break;
                    case '{':
                        s.Append(@"\{");
                        break;
                    case '}':
                        s.Append(@"\}");
                        break;
                    default:
                        if (ch >= 128)
                        {
                            // The first space ends the control word; the second is the substitute
                            // character that readers without Unicode support show in its place.
                            s.Append(@"\u" + Convert.ToString((int)ch) + "  ");
                        }
                        else
                        {
                            s.Append(ch);
                        }
                        break;
                }
            }
            return s.ToString();
        }

        /// <summary>
        /// Высчитывает отношение размеров в процентах.
        /// </summary>        
        private int Percent(double pSize, double iSize)
        {
            // For example, 150 against 300 gives 50; the fraction is truncated, not rounded.
            return (int)(pSize / iSize * 100.0);
        }

        private int GetScaleFactor(double size, double rezolution)
        {
            // Gives a power of two whose exponent is the truncated ratio: at 96 dpi a size under
            // 2185 gives 1, and 5000 gives 2^2 = 4.
            return (int)Math.Pow(2, (int)(size / (2185 * rezolution / 96)));
        }
        
        /// <summary>
        /// Возвращает представление изображения в формате rtf.
        /// </summary>
        /// <param name="picture">Класс Picture который необходимо представить.</param>
        /// <param name="quality">Качество изображения для представления.</param>
        /// <returns>rtf-представление рисунка</returns>
        protected string RtfSavePicture(Picture picture, int quality)
        {
            StringBuilder s = new StringBuilder();

            s.Append(@"{\pict\jpegblip ");

            // The copy is disposed here; CreateImage always returns a new bitmap, even for a null
            // source image.
            using (Image image = CreateImage(picture.Image, picture.Fill))
            {
                // The larger of the two factors is used so both axes are multiplied by the same
                // value.
                int scale = Math.Max(GetScaleFactor(image.Width, image.HorizontalResolution),
                    GetScaleFactor(image.Height, image.VerticalResolution));

                #region Stretch

                // Other size modes write no scaling words, leaving the picture at its own size.
                if (picture.SizeMode == PictureSizeMode.Stretch)
                {
                    s.Append(@"\picscalex");
                    // For example, a width of 600 at 96 dpi on an image 192 pixels wide gives 600
                    // / 300 * 96 = 192, so 100 percent before the scale factor.
                    s.Append((Percent(((picture.Size.Width / 300.0) * image.HorizontalResolution), image.Width) * scale).ToString());
                    s.Append(@"\picscaley");
                    s.Append((Percent(((picture.Size.Height / 300.0) * image.VerticalResolution), image.Height) * scale).ToString());
                }
                #endregion                

                // The scaling words must come before the hex data, since picture properties
                // precede the data inside the group.
                // A stretched picture is stored downsampled by the scale factor, which the
                // percentages above make up for.
                using (Image scaled = (picture.SizeMode == PictureSizeMode.Stretch && scale > 1)
                    ? new Bitmap(image, Math.Max(1, image.Width / scale), Math.Max(1, image.Height / scale))
                    : null)
                {
                    s.Append(GetRtfBitmap(scaled ?? image, quality));
                }
            }
            s.Append("}");

            return s.ToString();
        }
        
        /// <summary>
        /// Генерирует изображение с заполнением.
        /// </summary>
        /// <param name="image">Исходное изображение.</param>
        /// <param name="fill">Заполнение.</param>
        private Image CreateImage(Image image, Fill fill)
        {
            // With no source image a 1 by 1 bitmap is made, so only the fill is exported.
            Image result = (image != null) ? new Bitmap(image.Width, image.Height) : new Bitmap(1, 1);
            // A new bitmap has the screen's 96 dpi; Mono's GDI+ leaves it at 0, which the scale
            // below cannot divide by.
            if (result.HorizontalResolution == 0)
                ((Bitmap)result).SetResolution(96f, 96f);
            using (Graphics graphics = Graphics.FromImage(result))
            {
                // A null or empty fill becomes white, as JPEG has no transparency and uncovered
                // pixels would otherwise stay transparent.
                if (fill == null || fill.GetType() == Fill.Empty.GetType())
                {
                    fill = new SolidFill(Color.White);
                }
                Rectangle rectangle = new Rectangle(0, 0, result.Width, result.Height);
                // The fill is drawn first so transparent parts of the image show it.
                graphics.FillRectangle(fill.CreateBrush((VectorRectangle)rectangle), rectangle);

                if (image != null)
                {
                    // DrawImage at a point sizes the image by its resolution relative to the
                    // target; this transform cancels that so each source pixel lands on one pixel
                    // of the same-sized bitmap.
                    graphics.ScaleTransform(image.HorizontalResolution / result.HorizontalResolution,
                    image.VerticalResolution / result.VerticalResolution);
                    graphics.DrawImage(image, Point.Empty);
                }
            }

            return result;
        }


        /// <summary>
        /// Rtf-Представление рисунка с JPEG сжатием в hex формате.
        /// </summary>
        /// <param name="img">Трансформируемый Image.</param>
        /// <returns>rtf-представление рисунка.</returns>
        internal static string GetRtfBitmap(Image img, int quality)
        {
            StringBuilder s = new StringBuilder();
            using (MemoryStream stream = new MemoryStream())
            {
                ImageCodecInfo jpgEncoder = GetEncoderInfo("image/jpeg");
                EncoderParameter myEncoderParameter = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long)quality);
                EncoderParameters myEncoderParameters = new EncoderParameters(1);
                myEncoderParameters.Param[0] = myEncoderParameter;
                img.Save(stream, jpgEncoder, myEncoderParameters);
                byte[] b = stream.ToArray();
                for (int i = 0; i < b.Length; i++)
                {
                    // Each byte becomes two lowercase hex digits with no separators or line
                    // breaks.
                    s.Append(b[i].ToString("x").PadLeft(2, '0'));
                }
            }
            return s.ToString();
        }

        /// <summary>
        /// Возвращает информацию необходимую для кодеровки в формате заданного MIME типа.
        /// </summary>
        /// <param name="mimeType">MIME тип.</param>
        /// <returns>Информация необходимая для кодирования.</returns>
        private static ImageCodecInfo GetEncoderInfo(string mimeType)
        {
            ImageCodecInfo[] info = ImageCodecInfo.GetImageEncoders();
            for (int i = 0; i < info.Length; i++)
            {
                if (info[i].MimeType == mimeType)
                {
                    return info[i];
                }
            }

            // Null means no encoder for that MIME type is installed.
            return null;
        }

        /// <summary>
        /// Возвращает строку выравнивания ContentAlignment в формате rtf.
        /// </summary>
        /// <param name="alignment">Параметр выравнивания.</param>
        /// <returns>rtf-представление параметра ContentAlignment.</returns>
        protected string CreateAlignmentString(ContentAlignment alignment)
        {
            StringBuilder s = new StringBuilder();

            // Alignment values not listed produce an empty string.
            switch (alignment)
            {
                case ContentAlignment.BottomRight:
                case ContentAlignment.MiddleRight:
                case ContentAlignment.TopRight:
                    s.Append(@"\qr");
                    break;
                case ContentAlignment.BottomCenter:
                case ContentAlignment.MiddleCenter:
                case ContentAlignment.TopCenter:
                    s.Append(@"\qc");
                    break;
                case ContentAlignment.BottomLeft:
                case ContentAlignment.MiddleLeft:
                case ContentAlignment.TopLeft:
                    s.Append(@"\ql");
                    break;
            }

            return s.ToString();
        }

        protected void WriteAlign(StreamWriter writer, ContentAlignment alignment)
        {
            // Only the vertical part of the alignment is used here, as a cell alignment word;
            // unlisted values write nothing.
            switch (alignment)
            {
                case ContentAlignment.BottomCenter:
                case ContentAlignment.BottomLeft:
                case ContentAlignment.BottomRight:
                    writer.Write(@"\clvertalb");
                    break;
                case ContentAlignment.MiddleCenter:
                case ContentAlignment.MiddleLeft:
                case ContentAlignment.MiddleRight:
                    writer.Write(@"\clvertalc");
                    break;
                case ContentAlignment.TopCenter:
                case ContentAlignment.TopLeft:
                case ContentAlignment.TopRight:
                    writer.Write(@"\clvertalt");
                    break;
            }
        }

        /// <summary>
        /// Создаёт экземпляр класса RtfAdapter.
        /// </summary>
        protected RtfAdapter()
        {
        }

        /// <summary>
        /// Возвращает представление контрола в формате RTF.
        /// </summary>
        /// <param name="control">Контрол.</param>
        /// <param name="file">Rtf-файл, в котором содержится контрол.</param>
        /// <returns>RTF-представление контрола.</returns>
        public abstract string CreateRtfString(ReportControl control, RtfFile file);

        /// <summary>
        /// Записывает представление контрола в формате RTF в заданный поток.
        /// </summary>
        /// <param name="writer">Поток вывода.</param>
        /// <param name="control">Контрол для преобразования.</param>
        /// <param name="file">Rtf-файл, в котором содержится контрол.</param>
        public abstract void RtfWriteControl(StreamWriter writer, ReportControl control, RtfFile file);

        /// <summary>
        /// Рендерит контрол.
        /// </summary>
        public abstract void Render(ReportControl control, RtfFile file);
    }
}
