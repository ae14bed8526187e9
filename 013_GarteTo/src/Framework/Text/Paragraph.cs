using System;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Text;

namespace GarteTo.Framework.Text
{
    /// <summary>
    /// Представление одного абзаца.
    /// </summary>
    internal class Paragraph
    {
        ParagraphStyle style = new ParagraphStyle(ParagraphAlignment.Left);

        /// <summary>
        /// Возвращает или задает стиль абзаца.
        /// </summary>
        public ParagraphStyle Style
        {
            get { return style; }
            set { style = value; }
        }

        FragmentCollection fragments = new FragmentCollection();

        /// <summary>
        /// Возвращает коллекцию фрагментов в абзаце.
        /// </summary>
        public FragmentCollection Fragments
        {
            get { return fragments; }	
        }

        bool invalid = true;


        /// <summary>
        /// Инициализирует новый экземпляр класса абзаца. 
        /// </summary>
        /// <param name="style">Стиль абзаца.</param>
        public Paragraph(ParagraphStyle style)
        {
            this.style = style;
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса абзаца. 
        /// </summary>
        public Paragraph()
            : this(new ParagraphStyle(ParagraphAlignment.Left))
        {
        }

        /// <summary>
        /// Помечает метрики текста как требующие перерасчета.
        /// </summary>
        public void Recalculate()
        {
            invalid = true;
        }

        /// <summary>
        /// Построение графических примитивов при помощи переданного Objects Builder.
        /// </summary>
        /// <param name="builder">Объект, осуществляющий построение непосредственно графических примитивов.</param>
        /// <returns>Оставшийся прямоугольник</returns>
        public Drawing.VectorRectangle Build(IFormattedTextBuilder builder, Drawing.VectorRectangle rect)
        {
            MergeFragments();

            // Обнуляем координаты в начале вывода нового абзаца
            double curY = rect.Top;
            double lineWidth = 0;
            double lineHeight = 0;
            
            builder.NewParagraph(Style);

            // Если фрагментов нет, метрики пересчитывать не нужно.
            if (fragments == null || fragments.Count == 0)
            {
                invalid = false;
                // With no fragments the rectangle comes back unchanged, since curY is rect.Top and
                // lineHeight is 0.
                return new VectorRectangle(rect.Left, (float)(curY + lineHeight), rect.Width, (float)(rect.Height - (curY + lineHeight - rect.Top)));
            }

            // Начальный, конечный и текущий индексный маркер вспомогательных массивов
            int currentIndex = 0;
            int endIndex = 0;
            double lineAscent = 0;

            while (currentIndex < fragments.Count)
            {
                // These reset the ascent and descent for each line. CorrectLineMetric only ever
                // raises the descent, so without the reset a tall line would pass its metrics to
                // every line after it.
                lineWidth = 0;
                lineHeight = 0;
                // выводим строку, в результате нам вернутся новые индексы в массивах, новая высота и новый выводимый срез.
                OutLine(builder, ref curY, ref currentIndex, ref endIndex, ref lineWidth, ref lineHeight, ref lineAscent, rect);
                // Layout stops once a baseline passes the bottom; that line has already been
                // output.
                if (curY > rect.Bottom)
                    break;
            }

            invalid = false;

            // The remaining area starts below the last baseline by that line's descent. Example:
            // Top 100, Height 500, last baseline 150 and descent 4 give top 154 and height 446.
            return new VectorRectangle(rect.Left, (float)(curY + lineHeight), rect.Width, (float)(rect.Height - (curY + lineHeight - rect.Top)));
        }

        /// <summary>
        /// Объединение фрагментов. Фрагменты объединяются,
        /// если между ними не был использован объект Print.
        /// </summary>
        void MergeFragments()
        {
            for (int i = 0; i < fragments.Count - 1; i++)
            {
                if (fragments[i].ShouldBeMerged)
                {
                    // Merge takes in the next fragment, which is then removed. Stepping i back
                    // rechecks the same fragment against its new neighbour, so a chain of
                    // mergeable fragments collapses into one.
                    fragments[i].Merge(fragments[i + 1]);
                    fragments.RemoveAt(i + 1);

                    //если фрагмент слился, необходимо проверить не нужно ли слияние с следующим
                    i--;
                }
            }
        }

        /// <summary>
        /// Получение ширины фрагмента, с учетом NeverBreake.
        /// </summary>
        /// <param name="index">Индекс фрагмента, ширину которого необходимо рассчитать.</param>
        /// <returns></returns>
        double GetFragmentWidth(int index)
        {
            // Sums the fragment and each following one whose predecessor is NeverBreak, so the
            // first non-NeverBreak fragment after the run is included. Example: NeverBreak,
            // NeverBreak, WordsSplit starting at index 0 sums all three.
            double fragmentWidth = 0;
            fragmentWidth = fragments[index].TextMetric.Width;
            //добавляем до ближайшего WordsSplit, AlwaysBreak или BreakFragmentTypeLineEnd
            for (int i = index + 1; (i < fragments.Count) && (fragments[i - 1].FragmentType == FragmentType.NeverBreak); i++)
                fragmentWidth += fragments[i].TextMetric.Width;
            return fragmentWidth;
        }

        /// <summary>
        /// Функция определяет - конец линии или мы еще можем добавить - и размер фрагмента(с учетом NeverBreak)
        /// в не зависимости от BreakFragmentType.
        /// </summary>
        /// <param name="maxWidth">Максимальная ширина строки.</param>
        /// <param name="passedWidth">Текущая ширина строки.</param>
        /// <param name="fragment">Проверяемый фрагмент.</param>
        /// <param name="isFirstFragment">Является ли фрагмент первым в строке.</param>
        /// <returns></returns>
        bool IsLineEnd(double maxWidth, double passedWidth, Fragment fragment, bool isFirstFragment)
        {
            // This defaults to true, so AlwaysBreak and any type not tested below always end the
            // line.
            bool isLineEnd = true;

            if (fragment.FragmentType == FragmentType.NeverBreak)
            {
                // The whole NeverBreak run is measured, up to and including the first fragment
                // that is not NeverBreak, so the run moves to the next line as one piece.
                int index = fragments.IndexOf(fragment);
                double fragmentWidth = fragment.TextMetric.Width;
                //добавляем до ближайшего WordsSplit, AlwaysBreak или BreakFragmentTypeLineEnd
                for (int i = index + 1; (i < fragments.Count) && (fragments[i - 1].FragmentType == FragmentType.NeverBreak); i++)
                    fragmentWidth += fragments[i].TextMetric.Width;
                // The test is strict less-than, so a run that exactly reaches maxWidth counts as
                // not fitting.
                return !(passedWidth + fragmentWidth < maxWidth);
            }
            else if (fragment.FragmentType == FragmentType.WordsSplit || fragment.FragmentType == FragmentType.BreakFragment)
            {
                // The first fragment of a line is always accepted. A word wider than the line is
                // therefore still placed, and SplitFragments cuts it later.
                if (isFirstFragment)
                    isLineEnd = false;
                else
                    isLineEnd = !(passedWidth + fragment.TextMetric.Width < maxWidth);
            }

            return isLineEnd;
        }
        
        /// <summary>
        /// Корректировка метрик линии по переданному фрагменту.
        /// </summary>
        /// <param name="passedWidth">Пройденная длина линии.</param>
        /// <param name="ascent">Высота метрики линии выше базовой линии.</param>
        /// <param name="descent">Высота метрики линии ниже базовой линии.</param>
        /// <param name="metric">Метрики фрагмента с помощью которых корректируется линия.</param>
        void CorrectLineMetric(ref double passedWidth, ref double ascent, ref double descent, TextMetric metric)
        {
            passedWidth += metric.Width;
            CorrectLineMetric(ref ascent, ref descent, metric);
        }

        /// <summary>
        /// Корректирует метрики линии.
        /// </summary>
        /// <param name="ascent">Высота метрики линии выше базовой линии.</param>
        /// <param name="descent">Высота метрики линии ниже базовой линии.</param>
        /// <param name="metric">Метрики фрагмента с помощью которых корректируется линия.</param>
        void CorrectLineMetric(ref double ascent, ref double descent, TextMetric metric)
        {
            // The line takes ascent and descent together from the fragment with the largest
            // descent, not the largest ascent. On a tie the earlier fragment stays.
            if (descent < metric.Descent)
            {
                descent = metric.Descent;
                ascent = metric.Ascent;
            }
        }

        /// <summary>
        /// Сохраняет информацию о конечном индексе среза, который может быть выведен в линии,
        /// если линия закончится на переданном фрагменте.
        /// </summary>
        /// <param name="canBreakIndex">Индекс конца подходящего среза.</param>
        /// <param name="endIndex">Конец текущего рассматриваемого среза.</param>
        /// <param name="canWidth">Длинна среза, который может быть выведен в линии.</param>
        /// <param name="passedWidth">Текущая пройденная длинна.</param>
        /// <param name="condition">Если условие выполняется координаты запоминаются.</param>
        void StoreCanBreak(ref int canBreakIndex, int endIndex, ref double canWidth, double passedWidth,
            ref double canAscent, double ascent,
            ref double canDescent, double descent,
            bool condition)
        {
            if (condition)
            {
                canBreakIndex = endIndex;
                canWidth = passedWidth;
                canAscent = ascent;
                canDescent = descent;
            }
        }

        /// <summary>
        /// Вычисляет набор фрагментов, которые можно выводить в одной линии, устанавливает
        /// метрики линии(ascent и descent).
        /// </summary>
        /// <param name="endIndex">Индекс с которого начат расчет фрагментов. Переменная
        /// возвращающая индекс в свою позицию, имея значение до 1 больше, чем индекс конец
        /// обрабатываемого среза.</param>
        /// <param name="ascent">Ascent линии.</param>
        /// <param name="descent">Descent линии.</param>
        /// <param name="width">Максимально возможная ширина линии.</param>
        /// <returns>Длина среза фрагментов, который может быть выведен в линии.</returns>
        private double CalculateFragments(IFormattedTextBuilder builder,
                                        ref int endIndex, ref double ascent, ref double descent,
                                        double width, ref int startIndex, ref int spaceCount)
        {
        	int canBreakIndex = endIndex;
        	
            double canAscent = ascent;
	        double canDescent = descent;
            
            // endIndex still equals startIndex here, so only the paragraph's first line gets
            // FirstIndent. The indent is counted inside passedWidth, so the width tests and the
            // returned line width both include it.
            double fragmentWidth = (endIndex == 0) ? Style.FirstIndent : Style.LeftIndent;
            double passedWidth = fragmentWidth;
            double canWidth = passedWidth;

	        spaceCount = 0;

            bool isNeverBreakFragment = false;

            // В случае, когда метрики индексов, обрабатываемых в текущей линии, еще не посчитаны,
            // производим расчет и записываем в фрагмент.
            for (int i = endIndex; i < fragments.Count; i++)
				if (!fragments[i].TextMetric.IsCalculated)				
					fragments[i].TextMetric = builder.GetTextMetric(fragments[i].Text, fragments[i].Style);

            while (endIndex < fragments.Count)
            {
                Fragment currentFragment = fragments[endIndex];
                endIndex++;
                TextMetric currentMetric = currentFragment.TextMetric;

                // startIndex is a ref, so skipping an empty fragment below also moves the caller's
                // start. The next fragment then counts as first.
                bool isFirstFragment = (endIndex - 1 == startIndex);

	            // Пропускаем первый пустой фрагменты, сгенерированные например переносами строк.
    	        if (isFirstFragment && currentFragment.Text.Length == 0 && currentFragment.FragmentType != FragmentType.AlwaysBreak)
        	        startIndex++;
				else
				{
					// Проверяем не подходит ли фрагмент под условия конца строки
					if (!IsLineEnd(width - Style.RightIndent, passedWidth, currentFragment, isFirstFragment))
					{
						CorrectLineMetric(ref passedWidth, ref ascent, ref descent, currentMetric);
						// Only WordsSplit and BreakFragment record a break point. A NeverBreak
						// fragment is accepted, but a line is never cut right after one.
						StoreCanBreak(ref canBreakIndex, endIndex, ref canWidth, passedWidth,
							ref canAscent, ascent,
							ref canDescent, descent,
							(currentFragment.FragmentType == FragmentType.WordsSplit || currentFragment.FragmentType == FragmentType.BreakFragment));

						if (currentFragment.FragmentType == FragmentType.WordsSplit)
							spaceCount++;
					}
					else
					{
						// Если фрагмент является NeverBreak и не является первым в строке
						// корректируем метрики по нему ибо это не сделали раньше.
						// Т.е. получается, что первый NeverBreak не отображается при проверке CanBreak.
						if (isNeverBreakFragment)
							CorrectLineMetric(ref passedWidth, ref ascent, ref descent, currentMetric);
						// The fragment that ends the line still takes part in the line's ascent
						// and descent, even though its width is not added.
						CorrectLineMetric(ref ascent, ref descent, currentMetric);

						// endIndex was already incremented, so an AlwaysBreak becomes part of this
						// line. Any other line-ending fragment is left for the next line.
						StoreCanBreak(ref canBreakIndex, endIndex, ref canWidth, passedWidth,
							ref canAscent, ascent,
							ref canDescent, descent,
							currentFragment.FragmentType == FragmentType.AlwaysBreak);

						break;
					}

                	// если текущий фрагмент NeverBreak, запоминаем этот факт и пропускаем изменение
                	// метрик строки.
                	isNeverBreakFragment = (currentFragment.FragmentType == FragmentType.NeverBreak);
				} //конец проверки на пустой фрагмент
            }

            // Rolls endIndex, ascent and descent back to the last recorded break point. When none
            // was recorded, endIndex stays where the scan stopped.
            if (canBreakIndex != startIndex)
            {
                StoreCanBreak(ref endIndex, canBreakIndex, ref passedWidth, canWidth,
                    ref ascent, canAscent,
                    ref descent, canDescent,
                    true);
            }

            // Проверяем не выпала ли нам одна слово, выводим его отдельным срезом.
            if (passedWidth > width)
                // Разбиваем все фрагменты таким образом, чтобы
                // исправить превысивше допустимую ширину линии.
                SplitFragments(builder, ref passedWidth, ref endIndex, canBreakIndex, width);

            // Убираем повторный перенос
            if (endIndex == fragments.Count && endIndex > 0
                && (fragments[endIndex - 1].FragmentType == FragmentType.AlwaysBreak))
            {
                // A final AlwaysBreak is left out of this line. The next OutLine call outputs it
                // alone, and the last alternative of lastLine matches that case.
                endIndex--;
            }

            // Пропускаем пустые фрагменты, которые сгенерировались разделителями
            while (endIndex < fragments.Count && endIndex - 1 > 0
                && fragments[endIndex - 1].FragmentType != FragmentType.AlwaysBreak
                && fragments[endIndex].Text.Trim().Length == 0
                && fragments[endIndex].Text.Length != 0)
            {
                // Whitespace-only, non-empty fragments after the cut are pulled into this line
                // with their width, so the next line does not begin with them. Lines ending on
                // AlwaysBreak leave them for the next line.
                endIndex++;
                passedWidth += fragments[endIndex - 1].TextMetric.Width;
            }
            
            return passedWidth;
        }

        /// <summary>
        /// Осуществляет разбиение фрагментов, на два таким образом, чтобы левая его часть
        /// входила в допустимую ширину линии.
        /// </summary>
        /// <param name="passedWidth">Текущая пройденная ширина линии.</param>
        /// <param name="endIndex">Конечный индекс последовательности фрагментов.(+1)</param>
        /// <param name="canBreakIndex">Индекс по которому происходит разбиение фрагментов.</param>
        /// <param name="width">Максимальная ширина линии.</param>
        private void SplitFragments(IFormattedTextBuilder builder,
                                    ref double passedWidth, ref int endIndex,
                                    int canBreakIndex, double width)
        {
            // Despite its name, this holds a width: the line width being unwound.
            double ascent = passedWidth;

            // до тех пор, пока не достигли нужной ширины 
            // откатываемся до предыдущего разделителя
            while (ascent >= width && endIndex >= canBreakIndex && endIndex > 0)
            {
                // Drops trailing fragments until the rest fits, never going below canBreakIndex or
                // zero. The fragment left at endIndex is the one that crosses the limit and gets
                // split.
                ascent -= fragments[endIndex - 1].TextMetric.Width;
                endIndex--;
            }

            // вычисляем количество символов, которые необходимо вырезать
            Fragment subFragment = fragments[endIndex];

            // length is the number of leading characters that fit in the remaining width. A length
            // of 0 sends the fragment whole to the next line.
            int length = GetSplitIndex(builder, subFragment, ascent, width);

            // перемещаем пройденную ширину строки к последнему, верно считаемуму
            // срезу фрагментов.
            passedWidth = ascent;

            // если длинна вырезаемой подстроки не равна нулю, отрезаем фрагмент,
            // добавляем его в коллекцию и корректируем на его размер текущую метрику.
            if (length != 0)
            {
                Fragment fragment = subFragment.GetSubFragment(length);
                // After GetSubFragment the fragment at endIndex may be unmeasured, so it is
                // measured again before its width is added.
                if (!fragments[endIndex].TextMetric.IsCalculated)
                    fragments[endIndex].TextMetric = builder.GetTextMetric(fragments[endIndex].Text, fragments[endIndex].Style);

                passedWidth += fragments[endIndex].TextMetric.Width;
                endIndex++;

                // The returned piece is inserted right after the kept part, so it starts the next
                // line.
                if (fragment != null)
                    fragments.Insert(endIndex, fragment);
            }
        }


        /// <summary>
        /// Вычисление размера линии без учета межстрочного отступа. Возвращает длинну линии.
        /// </summary>
        /// <param name="builder">Построитель. Собственно вычисляет метрики тестовых строк.</param>
        /// <param name="startIndex">Начало выводимой линии.</param>
        /// <param name="endIndex">Конец выводимой линии.</param>
        /// <param name="width">Ширина страницы.</param>
        /// <param name="lineAscent">Высота верхней части линии.</param>
        /// <param name="lineDescent">Высота нижней части линии.</param>
        /// <param name="spaceCount">Количество разделителей в строке.</param>
        /// <returns></returns>
        double CalculateLineMetric(IFormattedTextBuilder builder,
                                   ref int startIndex, ref int endIndex, double width,
                                   ref double lineAscent, ref double lineDescent, ref int spaceCount)
        {
			spaceCount = 0;
            // Определение конечного индекса выводимой части строки
            endIndex = startIndex;

            // Определение длины линии, количества пробелов, конечного индекса и вывод срезов
            double lineWidth = CalculateFragments(builder, ref endIndex,
                ref lineAscent, ref lineDescent, width, ref startIndex, ref spaceCount);

            // Завершающий разделитель слов не учитывается в ширине линии и количестве разделителей.
            if (endIndex > 0 && endIndex <= fragments.Count && fragments[endIndex - 1].FragmentType == FragmentType.WordsSplit)
            {
                // Dropping the trailing separator keeps right and centre alignment flush and stops
                // justify from stretching a gap at the line end.
                lineWidth -= fragments[endIndex - 1].TextMetric.Width;
                spaceCount--;
            }

            return lineWidth;
        }

        /// <summary>
        /// Вычисление и вывод линии. Метод принимает и возвращает новые индексы линий, а так же высоту шрифта.
        /// </summary>
        /// <param name="builder">Построитель. Собственно вычисляет метрики тестовых строк.</param>
        /// <param name="curY">Текущая обрабатываемая координата в прямоугольнике отображения.</param>
        /// <param name="startIndex">Начальный индекс фрагментов.</param>
        /// <param name="endIndex">Конечный индекс фрагментов.</param>
        /// <param name="lineAscent">Высота найбольшего шрифта в строке выше базовой линии.</param>
        /// <param name="lineDescent">Высота найбольшего шрифта в строке ниже базовой линии.</param>
        /// <param name="previousDescent">Высота нижней части линии в предыдущей линии.</param>
        /// <param name="rect">Прямоугольник отображения.</param>
        void OutLine(IFormattedTextBuilder builder,
                    ref double curY, ref int startIndex, ref int endIndex,
                    ref double lineAscent, ref double lineDescent,
                    ref double previousDescent, Drawing.VectorRectangle rect)
        {
            int spaceCount = 0;

            // Необходимо выводить пустой текст для задания нового шрифта.
            if (startIndex > 0)
                builder.OutText("", fragments[startIndex - 1].Style, new TextMetric(), 0);
            
            // Определяем длину линии, для чего необходим срез фрагментов
            double lineWidth = CalculateLineMetric(builder,
                ref startIndex, ref endIndex, rect.Width, ref lineAscent, ref lineDescent, ref spaceCount);

            // Проверяем, не заканчивается ли выводимый фрагмент или всё последней строкой.
            bool lastLine = (startIndex > 0 && fragments[startIndex - 1].FragmentType == FragmentType.AlwaysBreak
                || startIndex > 1 && fragments[startIndex - 2].FragmentType == FragmentType.AlwaysBreak
                || startIndex == fragments.Count - 1 && fragments[startIndex].FragmentType == FragmentType.AlwaysBreak);

            // Смещени по x для первой и последующих строк.
            double xShift = (startIndex == 0) ? Style.FirstIndent : Style.LeftIndent;

            // Корректируем верхний вывод с учетом пройденной длины и высоты предыдущей строки.
            // Высота предыдущей строки уже учтена ее межстрочным отступом.
            curY += previousDescent + Style.LineSpasing + lineAscent;

            // The baseline steps by the previous line's descent, the spacing and this line's
            // ascent, e.g. 3 + 2 + 10 = 15. The height given to NewLine cancels previousDescent,
            // leaving spacing + ascent + descent, e.g. 2 + 10 + 4 = 16. lastLine is true when this
            // line starts one or two fragments after an AlwaysBreak, or is the paragraph's lone
            // trailing AlwaysBreak. Because && binds tighter than ||, these are three separate
            // alternatives.
            TextMetric drawingMetric = new TextMetric(rect.Width, 
                previousDescent + Style.LineSpasing + lineAscent + lineDescent - previousDescent,
                lineAscent, lastLine);

            // Новая линия
            builder.NewLine(new GarteTo.Framework.Drawing.Vector((float)(rect.Left + xShift), (float)(curY)),
                drawingMetric);

            // Extra width per separator is computed for lines that end before the paragraph end
            // and not on an AlwaysBreak, or for every line when BreakType includes Bottom. The
            // division is in double, so zero separators give infinity or NaN, not an exception.
            // Example: width 400, lineWidth 340 and 4 separators give 15.
            double spaceWidth = 0;

            // Рассчитываем пробелы для каждой строки отдельно.
            if ((endIndex < fragments.Count && endIndex > 0 && fragments[endIndex - 1].FragmentType != FragmentType.AlwaysBreak) // для всех, кроме последней строки
            || (Style.BreakType & ParagraphBreakType.Bottom) == ParagraphBreakType.Bottom) // а если у нас указан принудительный вывод на нижней границе по OX
                spaceWidth = (rect.Width - Style.RightIndent - lineWidth) / spaceCount;

            bool isFirstWord = false;
            for (int i = startIndex; i < endIndex; i++)
            {
                Fragment fragment = fragments[i];
                TextMetric metric = fragment.TextMetric;

                // This can stay false only on the paragraph's first line, and only while the
                // leading fragments are word separators. Once any other fragment appears it stays
                // true. On every later line it is true from the first fragment.
                isFirstWord |= !(startIndex <= 0 && fragment.FragmentType == FragmentType.WordsSplit);

                if (!isFirstWord)
                {
                    // Leading separators of the first line get no stretch. Each one is taken out
                    // of the count and the slack is spread over the separators left. Example:
                    // slack 30 with 3 separators, one of them leading, gives 30 / 2 = 15 each.
                    if (spaceCount > 1)
                            spaceWidth = (rect.Width - Style.RightIndent - lineWidth) / (--spaceCount); // изменяем только при выводе
                    else
                        spaceWidth = 0;
                }
                                
                // Пустой последний фрагмент строки не выводится.
            	if (!((i == endIndex - 1) && (fragment.Text.Length == 0)))
    	           xShift += OutText(builder, fragment, metric, lineWidth, xShift, rect, isFirstWord ? spaceWidth : 0);
            }

			// The line below moves startIndex to endIndex. When the line took no fragments it
			// moves startIndex by one instead, so the loop in Build always advances.
			OutUnderline(builder, startIndex, endIndex, curY, spaceWidth, lineWidth, rect);
            // Обновляем границы срезов
            if (startIndex < endIndex)
                startIndex = endIndex;
            else if (startIndex == endIndex)
                startIndex++;

            // This is kept for the next call, where it is added before that line's ascent to place
            // the next baseline.
            previousDescent = lineDescent;
        }

        /// <summary>
        /// Walks one run of consecutive underlined fragments, advancing currentIndex and shift.
        /// Returns how far below the baseline to draw: half the mean descent of the run's
        /// non-separator fragments. Example: descents 4 and 6 give 5 / 2 = 2.5. A run of separators
        /// only returns 0.
        /// </summary>
        double CalculateUnderline(ref int currentIndex, ref double shift, double spaceWidth, int endIndex)
        {
            int itemCount = 0;
            double descentSumm = 0;
            while (currentIndex < endIndex && fragments[currentIndex].Style.Underline == FontStyleMode.On)
            {
                    shift += fragments[currentIndex].TextMetric.Width;
                if (fragments[currentIndex].FragmentType == FragmentType.WordsSplit)
                {
                    shift += spaceWidth;
                }
                else
                {
                    itemCount++;
                    descentSumm += fragments[currentIndex].TextMetric.Descent;
                }
                currentIndex++;
            }
            // Для удаления последнего подчеркнутого разделителя от индекса завершения
            if (currentIndex - 1 >= 0 && fragments[currentIndex - 1].FragmentType == FragmentType.WordsSplit)
            {
                    currentIndex--;
                    shift -= fragments[currentIndex].TextMetric.Width + spaceWidth;
            }

            if (itemCount != 0)
                return descentSumm / itemCount / 2;
            else
                return 0;
        }

        void BuildUnderline(IFormattedTextBuilder builder, int startIndex, int endIndex, double shift, double underlineY, double spaceWidth,
            double lineWidth, VectorRectangle rect)
        {
            for (int i = startIndex; i < endIndex; i++)
            {
                // Each fragment draws its own 1-unit line in its text colour, placed by the same
                // alignment rule as the text. Separators are stretched by spaceWidth so the line
                // stays continuous under justified gaps.
                double startPosition = GetStartFragmentPosition(shift, lineWidth, rect);
                if (fragments[i].FragmentType == FragmentType.WordsSplit)
                {
                   builder.OutLine(Fragments[i].Style.TextColor, 1,
                        startPosition, startPosition + fragments[i].TextMetric.Width + spaceWidth, underlineY);
                   shift += spaceWidth;
                }
                else
                {
                   builder.OutLine(Fragments[i].Style.TextColor, 1,
                   startPosition, startPosition + fragments[i].TextMetric.Width, underlineY);
                }
               shift += fragments[i].TextMetric.Width;
            }
        }

        void OutUnderline(IFormattedTextBuilder builder, int startIndex,
			int endIndex, double y, double spaceWidth,
			double lineWidth, VectorRectangle rect)
		{
			int currentFragmentIndex = startIndex;
            double horisontalShift = (startIndex == 0) ? Style.FirstIndent : Style.LeftIndent;

            // This matches OutText, which stretches separators only in Justify, so underline
            // positions must ignore spaceWidth otherwise.
            if (Style.Alignment != ParagraphAlignment.Justify)
                spaceWidth = 0;

			while(currentFragmentIndex < endIndex)
			{
                if (fragments[currentFragmentIndex].Style.Underline == FontStyleMode.On)
				{
                    double tmpShift = horisontalShift;
                    int indexNow = currentFragmentIndex;
                    // CalculateUnderline moves currentFragmentIndex to the end of the run, while
                    // tmpShift and indexNow keep the run's start for drawing.
                    double descentY = CalculateUnderline(ref currentFragmentIndex, ref horisontalShift, spaceWidth, endIndex);

                    BuildUnderline(builder, indexNow, currentFragmentIndex,
                        tmpShift,
                        y + descentY,
                        spaceWidth, lineWidth, rect);

                    // Пропускаем подчеркнутый разделитель
                    if (currentFragmentIndex < endIndex
                            && fragments[currentFragmentIndex].FragmentType == FragmentType.WordsSplit)
                    {
                        horisontalShift += fragments[currentFragmentIndex].TextMetric.Width + spaceWidth;
                        currentFragmentIndex++;
                    }
				}
			    else
			    {
                        horisontalShift += fragments[currentFragmentIndex].TextMetric.Width;
                        if (fragments[currentFragmentIndex].FragmentType == FragmentType.WordsSplit)
                               horisontalShift += spaceWidth;
				 		currentFragmentIndex++;
			    }
			}
        }

        /// <summary>
        /// Вывод текста фрагмента.
        /// </summary>
        /// <param name="metric">Вычисленные метрики фрагмента.</param>
        /// <param name="builder">Построитель. Собственно вычисляет метрики тестовых строк.</param>
        /// <param name="fragment">Выводимый фрагмент.</param>
        /// <param name="lineWidth">Ширина линии.</param>
        /// <param name="passedWidth">Начальная позиция фрагмента в линии.</param>
        /// <param name="rect">Прямоугольник отображения.</param>
        /// <param name="spaceWidth">Ширина добавляемого к разделителям среза.</param>
        double OutText(IFormattedTextBuilder builder, Fragment fragment, TextMetric metric,
            double lineWidth, double passedWidth, VectorRectangle rect, double spaceWidth)
        {
            // Returns how far to advance xShift: the fragment's width, plus spaceWidth for a
            // separator in Justify.
            double fragmentWidth = metric.Width;

            if (Style.Alignment != ParagraphAlignment.Justify)
                spaceWidth = 0;

            if (fragment.FragmentType == FragmentType.WordsSplit)
                fragmentWidth += spaceWidth;

            builder.OutText(fragment.Text, fragment.Style, metric, GetStartFragmentPosition(passedWidth, lineWidth, rect));
            return fragmentWidth;
        }

        /// <summary>
        /// passedWidth and lineWidth both include the indent. Left and Justify start at rect.Left.
        /// Right makes the line end at rect.Right, e.g. Right 500, lineWidth 200 and passed 30 give
        /// 330. Center splits the slack, e.g. Left 100, Right 500, lineWidth 200 and passed 30 give
        /// 200 + 30 = 230.
        /// </summary>
        double GetStartFragmentPosition(double passedWidth, double lineWidth, Drawing.VectorRectangle rect)
        {
            double start = passedWidth + rect.Left;
            switch (Style.Alignment)
            {
                case ParagraphAlignment.Right:
                    start = rect.Right - lineWidth + passedWidth;
                    break;
                case ParagraphAlignment.Center:
                    start = passedWidth + (rect.Left + rect.Right - lineWidth) / 2;
                    break;
            }
            return start;
        }

        /// <summary>
        /// Возвращает индекс разбиения фрагмента.
        /// </summary>
        /// <param name="fragment">Фрагмент, которы необходимо разбить.</param>
        /// <param name="passedWidth">Текущая пройденная ширина в строке.</param>
        /// <param name="width">Ширина колонки.</param>
        /// <param name="builder">Построитель. Собственно вычисляет метрики тестовых строк.</param>
        /// <returns></returns>
        int GetSplitIndex(IFormattedTextBuilder builder, Fragment fragment, double passedWidth, double width)
        {
            int delta = 1;
            bool forwardFind = true;
            TextMetric newMetric;
            int index = 0;

            // A zero-width fragment returns 0, so SplitFragments splits nothing.
            if (fragment.TextMetric.Width != 0)
            {
                // Пытаемся подобрать приблизительное подходящее значение.
                index = (int)(fragment.Text.Length * (width - passedWidth) / fragment.TextMetric.Width) - 2;

                // At least one character is measured, so the search never starts from an empty
                // prefix.
                index = Math.Max(1, index); 
                newMetric = builder.GetTextMetric(fragment.Text.Substring(0, index), fragment.Style);
                bool isOverflow = newMetric.Width + passedWidth > width;
                // A prefix that already overflows makes the search step down one character at a
                // time. Otherwise it steps up.
                if (isOverflow)
                {
                    delta = -1;
                    forwardFind = false; // ищем в убывающем порядке.
                }

                // Если ширина валидная - ищем в возрастающем порядке до тех пор, пока не выйдем за пределы,
                // если ширина не валидная - ищем в убывающем порядке пока не выйдем за границы.
                bool isValidWidth = isOverflow && !forwardFind || !isOverflow && forwardFind;
                // остановка при выходе за пределы коллекции символов.
                bool isInRange = (index != fragment.Text.Length) && (index != 0);
                // Each step measures through the builder, so the cost grows with the distance from
                // the guess. The loop stops when the fit changes or when index reaches 0 or the
                // full length.
                while (isValidWidth && isInRange)
                {
                    index += delta;
                    newMetric = builder.GetTextMetric(fragment.Text.Substring(0, index), fragment.Style);
                    isOverflow = newMetric.Width + passedWidth > width;
                    isValidWidth = isOverflow && !forwardFind || !isOverflow && forwardFind;
                    isInRange = (index != fragment.Text.Length) && (index != 0);
                }

                // In the upward search this undoes the step that overflowed, leaving the longest
                // prefix that fits. Reaching the full length while still fitting returns the full
                // length. The downward search keeps the prefix that fits, except that an empty
                // prefix becomes one character, so every line takes at least one.
                if ((!isValidWidth || isInRange) && (forwardFind || index == 0))
                    index -= delta;
            }
            
            return index;
        }
    }
}
