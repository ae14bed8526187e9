using System.IO;
using GarteTo.Writers.Flash;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Localization;

namespace GarteTo.Framework.Export
{
    /// <summary>
    /// Класс, экспортирующий фаил в Flash формат
    /// </summary>
    
    [System.Runtime.InteropServices.ComVisible(true)]
    public class FlashExport : Export
    {
        /// <summary>
        /// Фильтр, который применяется в диалоговом окне для этого экспорта
        /// </summary>
        public override string Filter
        {
            get
            {
                // A translated value must stay one description|pattern pair for *.swf.
                return Language.CurrentLanguage.GetString("GarteTo.Framework.Export", "FlashFilesFilter", "Flash files (*.swf)|*.swf") + "|" + this.GetAllFilesFilter();
            }
        }
        /// <summary>
        /// Полное имя формата
        /// </summary>
        public override string Description
        {
            get
            {
                return Language.CurrentLanguage.GetString("GarteTo.Framework.Export", "FlashFormat", "SWF - Macromedia Flash 6.0");
            }
        }
        /// <summary>
        /// Метод, который сохраняет файл в поток
        /// </summary>
        /// <param name="stream">Поток</param>
        /// <param name="paintMethod">Метод, который выполняет прорисовку в графический поток</param>
        /// <param name="size">Размер экспортируемого изображения</param>
        public override void Save(Stream stream, PaintCallBack paintMethod, Vector size)
        {
            // The writer is flushed, not disposed, because disposing a BinaryWriter closes the
            // stream, which the caller still owns.
            var writer = new BinaryWriter(stream);
            GraphicStream graphicStream = new FlashStream(writer, size);
            paintMethod(graphicStream);
            // The graphic stream is flushed first so its buffered output reaches the writer before
            // the writer flushes to the stream.
            graphicStream.Flush();
            writer.Flush();
        }
    }
}
