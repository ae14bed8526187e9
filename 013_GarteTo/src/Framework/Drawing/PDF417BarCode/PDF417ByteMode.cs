using System;
using System.Collections.Generic;

namespace GarteTo.Framework.Drawing.PDF417BarCode
{
    /// <summary>
    /// Контролирует генерацию двумерного штрих-кода в режиме Byte. 
    /// </summary>
    class PDF417ByteMode : PDF417Logic
    {
        /// <summary>
        /// Задаёт множитель для кодового слова.
        /// </summary>
        long pow256_5 = 1099511627776;
        /// <summary>
        /// Задаёт множитель для кодового слова.
        /// </summary>
        long pow256_4 = 4294967296;
        /// <summary>
        /// Задаёт множитель для кодового слова.
        /// </summary>
        long pow256_3 = 16777216;
        /// <summary>
        /// Задаёт множитель для кодового слова.
        /// </summary>
        long pow256_2 = 65536;
        /// <summary>
        /// Задаёт множитель для кодового слова.
        /// </summary>
        long pow256_1 = 256;
        /// <summary>
        /// Задаёт множитель для кодового слова.
        /// </summary>
        long pow256_0 = 1;

        /// <summary>
        /// Инициализирует класс.
        /// </summary>
        public PDF417ByteMode()
        {
        }

        /// <summary>
        /// Инициализирует класс. 
        /// </summary>
        /// <param name="dataByte">Кодируемая строка.</param>
        /// <param name="colCount">Число колонок для кодовых слов.</param>
        /// <param name="rowCount">Число строк для растровой матрицы.</param>
        /// <param name="errorLevel">Уровень восстановления PDF417.</param>
        public PDF417ByteMode(string dataByte, int colCount, int rowCount, int errorLevel) : 
            base(dataByte, colCount, rowCount, errorLevel)
        {
        }

        public override PDF417Logic Create(string dataByte, int colCount, int rowCount, int errorLevel)
        {
            return new PDF417ByteMode(dataByte, colCount, rowCount, errorLevel);
        }

        /// <summary>
        /// Получает кодовые слова для заданного режима.
        /// </summary>
        /// <returns>Возвращает список кодовых слов.</returns>
        internal override List<int> GetCodeWords()
        {
            byte[] datablock = GetByteData(Data);
            // Заполняем лист кодом для подсчета кол слов.
            List<int> list = new List<int>();
            list.Add(GetCodeWordDescriptor(AmountCodeWordErrorLevel));

            List<int> lst = GetCodeWordsForBytes(datablock);
            list.AddRange(lst);
            list.AddRange(GetCodeWordsFiller(lst.Count));
            // Must come last, because the error codewords are computed over the descriptor, data
            // and filler already in the list.
            list.AddRange(GetCodeWordsForError(list));

            return list;
        }

        /// <summary>
        /// Возвращает кодовые слова для набора байт.
        /// </summary>
        /// <param name="bytes">Массив байт.</param>
        private List<int> GetCodeWordsForBytes(byte[] bytes)
        {
            List<int> fin = new List<int>();
            List<int> data = new List<int>();

            // Only whole groups of six bytes are compacted. For example, 14 bytes give two groups
            // (10 codewords), and the 2 leftover bytes become one codeword each.
            int datalength = bytes.Length / 6 * 6;

            for (int i = 0; i < datalength; i = i + 6)
            {
                data = GetCodeWordsForSixBytes(bytes, i);
                // The codewords are produced least significant first, so reversing puts the most
                // significant first.
                data.Reverse();
                fin.AddRange(data);
            }

            for (int i = datalength; i < bytes.Length; i++)
            {
                fin.Add(bytes[i]);
            }

            // Latch 924 when the length is a multiple of six, 901 otherwise. An empty array gets
            // 924 alone.
            if (bytes.Length % 6 == 0)
                fin.Insert(0, 924);
            else
                fin.Insert(0, 901);

            return fin;
        }

        /// <summary>
        /// Возвращает кодовые слова для 6 байт.
        /// </summary>
        private List<int> GetCodeWordsForSixBytes(byte[] bytes, int currByte)
        {
            List<int> codeWords = new List<int>(5);

            //Работать с типами данных не Int, нужны огромные числа. (256^6)
            long t = 0;

            // The six bytes form one base-256 number of up to 256^6 - 1, which exceeds int and so
            // needs long.
            t = bytes[currByte] * pow256_5 + //Множетели получаются, при взведении 256 в степень.
                bytes[currByte + 1] * pow256_4 + //Предварительно вычисленны, что бы каждый раз 
                bytes[currByte + 2] * pow256_3 + //Не взводить в степень - дорого.
                bytes[currByte + 3] * pow256_2 +
                bytes[currByte + 4] * pow256_1 +
                bytes[currByte + 5] * pow256_0;

            // Five base-900 digits always suffice, since 256^6 = 281474976710656 is below 900^5 =
            // 590490000000000.
            for (int i = 0; i < 5; i++)
            {
                codeWords.Add((int)(t % 900));
                t = t / 900;
            }

            return codeWords;
        }

        /// <summary>
        /// Преобразует строку в массив байт.
        /// </summary>
        /// <param name="data">Строка в которой содержатся коды ASCII-символов.</param>
        /// <returns>Возвращает массив байт.</returns>
        private byte[] GetByteData(string data)
        {
            byte[] bytes = new byte[data.Length];

            for (int i = 0; i < data.Length; i++)
            {
                // Convert.ToByte throws OverflowException for characters above 0xFF.
                bytes[i] = Convert.ToByte(data[i]);
            }

            return bytes;
        }
    }
}
