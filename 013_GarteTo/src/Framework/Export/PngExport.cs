using GarteTo.Framework.Drawing;
using GarteTo.Framework.Localization;

namespace GarteTo.Framework.Export
{
    /// <summary>
    /// Класс, экспортирующий файл в Png формат
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public class PngExport : ImageExport
    {
        #region Constructors

        /// <summary>
        /// Инициализирует экземпляр класса
        /// </summary>
        public PngExport()
        {
        }

        /// <summary>
        /// Инициализирует экземпляр класса
        /// </summary>
        /// <param name="size">Размер экспортируемого изображения</param>
        public PngExport(Vector size)
            : base(size)
        {
        }

        /// <summary>
        /// Инициализирует экземпляр класса
        /// </summary>
        /// <param name="resolution">Разрешение</param>
        /// <param name="scale">Scale</param>
        public PngExport(int resolution, double scale)
            : base(resolution, scale)
        {
        }

        /// <summary>
        /// Инициализирует экземпляр класса
        /// </summary>
        /// <param name="resolution">Разрешение</param>
        public PngExport(int resolution)
            : base(resolution)
        {
        }

        /// <summary>
        /// Инициализирует экземпляр класса
        /// </summary>
        /// <param name="scale">Масштабирование</param>
        public PngExport(double scale)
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
                // translation of PngFilesFilter must keep exactly one '|' and the *.png pattern.
                // The all-files pair is joined after it as the second choice.
                return Language.CurrentLanguage.GetString("GarteTo.Framework.Export", "PngFilesFilter", "PNG files (*.png)|*.png") + "|" + this.GetAllFilesFilter();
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
                return Language.CurrentLanguage.GetString("GarteTo.Framework.Export", "PngFormat", "PNG - Portable Network Graphics");
            }
        }

        /// <summary>
        /// Возвращает формат
        /// </summary>
        /// <returns>ImageFormat.Png</returns>
        protected override System.Drawing.Imaging.ImageFormat GetImageFormat()
        {
            // Must agree with the *.png pattern in Filter, or files get a PNG name but another
            // encoding.
            return System.Drawing.Imaging.ImageFormat.Png;
        }

    }
}
