using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel;

using GarteTo.Reporting.Rendering;
using GarteTo.Reporting.DOM.Design;
using GarteTo.Framework;
using GarteTo.Framework.Localization;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Serialization;
using GarteTo.Framework.Text;


namespace GarteTo.Reporting.DOM
{
    /// <summary>
    /// Описывает контрол, который может отображать текст.
    /// </summary>
    public abstract class TextControl : Box
    {
        /// <summary>
        /// Задает или возвращает направление текста.
        /// </summary>
        [DefaultValue(false), Category("Appearance")]
        [XSerializable]
        [LocalizableDescription("Reporting.Descriptions", "TextControl.RightToLeft", "Indicates whether the control text is printed right-to-left.")]
        public bool RightToLeft
        {
            get { return rightToLeft; }
            set { rightToLeft = value; }
        }

        /// <summary>
        /// Задает или возвращает формат текста.
        /// </summary>
        [XSerializable]
        [Category("Appearance")]
        [LocalizableDescription("Reporting.Descriptions", "TextControl.TextFormat", "Determines the text format for the text control.")]
        [DefaultValue((string)null)]
        public TextFormat TextFormat
        {
            get { return textFormat; }
            set { textFormat = value; }
        }

        /// <summary>
        /// Задает или возвращает шрифт.
        /// </summary>
        [Category("Appearance")]
        [LocalizableDescription("Reporting.Descriptions", "TextControl.Font", "Determines the font for the text control.")]
        [XSerializable]
        [ReportBindable]
        public FontDescriptor Font
        {
            get
            {
                // With no font set, the style's font is used, then DefaultFont (Arial, 12).
                if (font == null)
                {
                    Style s = GetStyle();
                    return (s == null) ? DefaultFont : s.Font;
                }
                return font;
            }
            set
            {
                // This is a reference comparison. Reassigning the same instance raises no
                // OnFontChanged, while an equal but separate instance does.
                if ((object)font != (object)value)
                {
                    font = value;
                    OnFontChanged();
                }
            }
        }

        /// <summary>
        /// Message method for Font property.
        /// </summary>
        protected virtual void OnFontChanged()
        {
        }

        /// <summary>
        /// ExcludeDocumentation
        /// </summary>
        [ExcludeDocumentation]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool ShouldSerializeFont()
        {
            // Only a font set on this control is serialized, so an inherited style font is not
            // written out.
            return !(font == null);
        }

        /// <summary>
        /// ExcludeDocumentation
        /// </summary>
        [ExcludeDocumentation]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ResetFont()
        {
            Font = null;
        }

        /// <summary>
        /// Задает или возвращает выравнивание текста.
        /// </summary>
        [LocalizableDescription("Reporting.Descriptions", "TextControl.TextAlign", "Indicates the alignment for the text.")]
        [XSerializable]
        [ReportBindable]
        [Category("Appearance")]
        public ContentAlignment TextAlign
        {
            get
            {
                // The style wins only while no alignment was assigned. With no style, the stored
                // value is returned, MiddleCenter by default.
                if (!textAlignAssigned)
                {
                    Style s = GetStyle();
                    if (s != null)
                        return s.TextAlign;
                }
                return textAlign;
            }
            set
            {
                // The flag is set even when the value equals the current one. Assigning
                // MiddleCenter still overrides the style and is serialized.
                textAlignAssigned = true;
                if (textAlign != value)
                {
                    textAlign = value;
                    OnTextAlignmentChanged();
                }
            }
        }

        /// <summary>
        /// ExcludeDocumentation
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [ExcludeDocumentation]
        public bool ShouldSerializeTextAlign()
        {
            return textAlignAssigned;
        }

        /// <summary>
        /// ExcludeDocumentation
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [ExcludeDocumentation]
        public void ResetTextAlign()
        {
            // Only the flag is cleared and the stored value stays. The getter then returns the
            // style's alignment, or that stored value when there is no style.
            textAlignAssigned = false;
        }

        /// <summary>
        /// Message method for TextAlign property.
        /// </summary>
        protected virtual void OnTextAlignmentChanged()
        {
        }

        /// <summary>
        /// Задает или возвращает цвет текста.
        /// </summary>
        [LocalizableDescription("Reporting.Descriptions", "TextControl.TextFill", "Determines the pattern for filling the text.")]
        [Category("Appearance")]
        [XSerializable]
        [ReportBindable]
        public Fill TextFill
        {
            get
            {
                if (textFill != null)
                {
                    return textFill;
                }
                Style s = GetStyle();
                if (s != null)
                {
                    return s.TextFill;
                }
                // Null here means neither the control nor its style has a fill. Painting then
                // falls back to black.
                return null;
            }
            set
            {
                // This compares against the stored field, not the inherited fill. Assigning the
                // style's fill therefore stores it locally.
                if ((object)textFill != (object)value)
                {
                    textFill = (Fill)Atom.GetImmutableOrNull(value);
                    OnTextFillChanged();
                }
            }
        }

        /// <summary>
        /// Message method for TextFill property.
        /// </summary>
        protected virtual void OnTextFillChanged()
        {
        }

        /// <summary>
        /// ExcludeDocumentation
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [ExcludeDocumentation]
        public bool ShouldSerializeTextFill()
        {
            return textFill != null;
        }

        /// <summary>
        /// ExcludeDocumentation
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [ExcludeDocumentation]
        public void ResetTextFill()
        {
            TextFill = null;
        }

        /// <summary>
        /// Указывает можно ли увеличивать контрол во время вывода в налада с размером
        /// отображаемого контента, не смотря на размер контрола в шаблоне отчета.
        /// </summary>
        [DefaultValue(false)]
        [LocalizableDescription("Reporting.Descriptions", "TextControl.CanGrow", "Indicates whether the control can grow in size during rendering to match a bigger size of its rendered content regardless of the control's size in the report template.")]
        [XSerializable]
        [Category("Render")]
        [ReportBindable]
        public bool CanGrow
        {
            get { return canGrow; }
            set { canGrow = value; }
        }

        /// <summary>
        /// Указывает можно ли уменьшать контрол во время вывода в налада с размером
        /// отображаемого контента, не смотря на размер контрола в шаблоне отчета.
        /// </summary>
        [LocalizableDescription("Reporting.Descriptions", "TextControl.CanShrink", "Indicates whether the control can shrink in size during rendering to match a smaller size of its rendered content regardless of the control's size in the report template.")]
        [DefaultValue(false)]
        [XSerializable]
        [Category("Render")]
        [ReportBindable]
        public bool CanShrink
        {
            get { return canShrink; }
            set { canShrink = value; }
        }

        /// <summary>
        /// Стандартный шрифт
        /// </summary>
        protected readonly FontDescriptor DefaultFont = new FontDescriptor("Arial", 12f);

        private bool rightToLeft = false;
        private TextFormat textFormat = null;
        private FontDescriptor font = null;
        private bool textAlignAssigned = false;
        private ContentAlignment textAlign = ContentAlignment.MiddleCenter;
        private Fill textFill = null;
        private bool canGrow = false;
        private bool canShrink = false;

        /// <summary>
        /// Создает экземпляр класса TextControl
        /// </summary>
        protected TextControl()
        {
        }

        /// <summary>
        /// Высчитывает высоту текста контрола
        /// </summary>
        /// <param name="g">Графика, которая будет использоваться при расчете размера текста</param>
        /// <returns>Высота текста, которую займет контрол</returns>
        protected abstract float CalculateTextHeight(Graphics g);

        /// <summary>
        /// Заполняет свойства контрола в соответствии с настройками исходного контрола
        /// </summary>
        /// <param name="production">Контрол, от которого необходимо наследовать свойства</param>
        protected override void PopulateProperties(ReportControl production)
        {
            base.PopulateProperties(production);

            // production must be a TextControl. Otherwise the cast gives null and the next line
            // throws.
            TextControl textControl = production as TextControl;

            textControl.RightToLeft = RightToLeft;

            // Only values set on this control are copied, so the production still inherits the
            // rest from its style. The getters return style values when nothing is set, so copying
            // them always would fix the style's current value on the production.
            if (textAlignAssigned)
            {
                textControl.TextAlign = TextAlign;
            }

            // Angle is copied always, unlike the style-backed properties below.
            textControl.Angle = Angle;

            if (ShouldSerializeFont())
            {
                textControl.Font = Font;
            }

            if (textFill != null)
            {
                textControl.TextFill = TextFill;
            }
        }

        /// <summary>
        /// The height starts at the template height. It is measured only for text at 0 or 180
        /// degrees; any other angle, or neither CanGrow nor CanShrink, keeps the template height.
        /// For example, text 40 high with margins 5 and 5 gives 50. A template 30 high with CanGrow
        /// renders at 50. A template 80 high with CanShrink renders at 50. A template 80 high with
        /// only CanGrow stays at 80.
        /// </summary>
        protected internal override void CalculateRenderHeight()
        {
            RenderHeight = Size.Height;
            if (CanGrow || CanShrink)
            {
                if (Angle == 0 || Angle == 180)
                {
                    double textHeight = 0;
                    Graphics g = Engine.GetGraphics();
                    textHeight = CalculateTextHeight(g);

                    double realHeight = textHeight + Margins.Top + Margins.Bottom;
                    if ((CanGrow && realHeight > Size.Height) || (CanShrink && realHeight < Size.Height))
                    {
                        RenderHeight = realHeight;
                    }
                }
            }
        }

        /// <summary>
        /// Выводит текста на контрол
        /// </summary>
        /// <param name="g">Графика, на которую выводится текст</param>
        /// <param name="textBrush">Кисть для текста</param>
        /// <param name="textRect">Прямоугольник, в который вписывается текст</param>
        protected abstract void PaintText(System.Drawing.Graphics g, Brush textBrush, VectorRectangle textRect);

        /// <summary>
        /// Выводит содержимое контрола
        /// </summary>
        /// <param name="args">Переменная вывода контрола</param>
        /// <param name="contentRectangle">Прямоугольник контента</param>
        protected override void PaintContent(PaintArguments args, RectangleF contentRectangle)
        {
            Graphics g = args.Graphics;
            Brush textBrush = null;
            // A fill brush is made only when a fill resolves and the rectangle has height above
            // 1e-05. In every other case, including a null result from CreateBrush, the text is
            // painted with a black solid brush.
            if (TextFill != null && contentRectangle.Height > 1e-05f)
                textBrush = TextFill.CreateBrush((VectorRectangle)contentRectangle);
            if (textBrush == null)
                textBrush = new SolidBrush(Color.Black);

            PaintText(g, textBrush, (VectorRectangle)contentRectangle);
            // The brush is created here for this call, so it is disposed here after painting.
            textBrush.Dispose();
        }
    }
}
