/*
 * Immutable value describing a paragraph's layout: alignment, break type, four side indents,
 * first-line indent and line spacing. The shorter constructors chain to the full one, setting the
 * break type to None and every indent and the spacing to 0.
 */
using System.Runtime.InteropServices;

namespace GarteTo.Framework.Text
{
    /// <exclude/>
    [ExcludeDocumentation]
    [ComVisible(true)]
    public struct ParagraphStyle
    {
        /// <summary>
        /// Indents are taken in the order left, top, right, bottom, which differs from the field
        /// order; callers passing arguments by position must follow it.
        /// </summary>
        public ParagraphStyle(
            ParagraphAlignment alignment,
            float leftIndent, float topIndent, float rightIndent, float bottomIndent,
            float firstIndent, float lineSpacing) : this(
            alignment, leftIndent, topIndent, rightIndent, bottomIndent, firstIndent, 
            lineSpacing, ParagraphBreakType.None)
        {
        }

        public ParagraphStyle(ParagraphAlignment alignment,
            float leftIndent, float topIndent, float rightIndent, float bottomIndent,
            float firstIndent, float lineSpacing, ParagraphBreakType breakType)
        {
            this.alignment = alignment;
            this.breakType = breakType;
            this.leftIndent = leftIndent;
            this.topIndent = topIndent;
            this.rightIndent = rightIndent;
            this.bottomIndent = bottomIndent;
            this.firstIndent = firstIndent;
            this.lineSpacing = lineSpacing;
        }

        public ParagraphStyle(ParagraphAlignment alignment) : this(alignment, ParagraphBreakType.None)
        {
        }

        /// <summary>
        /// Gives a style with only alignment and break type set; all indents and the spacing are 0.
        /// </summary>
        public ParagraphStyle(ParagraphAlignment alignment, ParagraphBreakType breakType) :
            this(alignment, 0, 0, 0, 0, 0, 0, breakType){}

        public ParagraphAlignment Alignment
        {
            get { return alignment; }
        }

        public ParagraphBreakType BreakType
        {
            get { return breakType; }
        }

        public float TopIndent
        {
            get { return topIndent; }
        }

        public float BottomIndent
        {
            get { return bottomIndent; }
        }

        public float LeftIndent
        {
            get { return leftIndent; }
        }

        public float RightIndent
        {
            get { return rightIndent; }
        }

        public float FirstIndent
        {
            get { return firstIndent; }
        }

        /// <summary>
        /// Returns the lineSpacing value given to the constructor.
        /// </summary>
        public float LineSpasing
        {
            get { return lineSpacing; }
        }

        /// <summary>
        /// Only the constructors set these fields; default(ParagraphStyle) leaves every float at 0
        /// and both enums at their zero value.
        /// </summary>
        private ParagraphAlignment alignment;
        private ParagraphBreakType breakType;
        private float topIndent;
        private float bottomIndent;
        private float leftIndent;
        private float rightIndent;
        private float firstIndent;
        private float lineSpacing;
    }
}
