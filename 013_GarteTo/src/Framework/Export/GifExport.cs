using GarteTo.Framework.Drawing;
using GarteTo.Framework.Localization;

namespace GarteTo.Framework.Export
{
    /// <summary>
    /// Класс, экспортирующий файл в Gif формат
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public class GifExport : ImageExport
    {
        #region Constructors

        /// <summary>
        /// Инициализирует экземпляр класса
        /// </summary>
        public GifExport()
        {
        }

        /// <summary>
        /// Инициализирует экземпляр класса
        /// </summary>
        /// <param name="size">Размер экспортируемого изображения</param>
        public GifExport(Vector size)
            : base(size)
        {
        }

        /// <summary>
        /// Инициализирует экземпляр класса
        /// </summary>
        /// <param name="resolution">Разрешение</param>
        /// <param name="scale">Scale</param>
        public GifExport(int resolution, double scale)
            : base(resolution, scale)
        {
        }

        /// <summary>
        /// Инициализирует экземпляр класса
        /// </summary>
        /// <param name="resolution">Разрешение</param>
        public GifExport(int resolution)
            : base(resolution)
        {
        }

        /// <summary>
        /// Инициализирует экземпляр класса
        /// </summary>
        /// <param name="scale">Масштабирование</param>
        public GifExport(double scale)
            : base(scale)
        {
        }

        #endregion

        /// <summary>
        /// Фильтр, который применяется в диалоговом окне для этого экспорта
        /// </summary>
        public override string Filter
        {
            get
            {
                // Windows Forms reads a filter as alternating description|pattern pieces, so a
                // translation of GifFilesFilter must keep exactly one '|' and the *.gif pattern.
                // The all-files pair is joined after it as the second choice.
                return Language.CurrentLanguage.GetString("GarteTo.Framework.Export", "GifFilesFilter", "Gif files (*.gif)|*.gif") + "|" + this.GetAllFilesFilter();
            }
        }
        /// <summary>
        /// Полное имя формата
        /// </summary>
        public override string Description
        {
            get
            {
                // Looked up on every read, so the text follows a language change made after the
                // exporter was created.
                return Language.CurrentLanguage.GetString("GarteTo.Framework.Export", "GifFormat", "GIF - CompuServe GIF");
            }
        }

        /// <summary>
        /// Возвращает формат
        /// </summary>
        /// <returns>ImageFormat.Gif</returns>
        protected override System.Drawing.Imaging.ImageFormat GetImageFormat()
        {
            // Must agree with the *.gif pattern in Filter, or files get a GIF name but another
            // encoding.
            return System.Drawing.Imaging.ImageFormat.Gif;
        }

    }
}
