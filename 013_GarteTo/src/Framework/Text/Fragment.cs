/*
 * Represents a run of text with one style and break type, plus a cached TextMetric that is reset
 * to empty whenever the text changes. GetSubFragment and Merge undo each other: a split moves the
 * tail into a new fragment and flags the head for merging, and a merge appends a fragment and
 * takes over its flag.
 */
using GarteTo.Framework.Drawing;

namespace GarteTo.Framework.Text
{
    internal class Fragment
    {
        public Fragment(string text, TextStyle style)
            : this(text, style, FragmentType.CanBreak)
        {
        }

        public Fragment(string text, TextStyle style, FragmentType type)
        {
            this.text = text;
            this.style = style;
            this.fragmentType = type;
            this.textMetric = TextMetric.EmptyTextMetric;
            this.shouldBeMerged = false;
        }

        /// <summary>
        /// Uses empty text and a style built from a default FontDescriptor.
        /// </summary>
        public Fragment(FragmentType type) :
            this(string.Empty, new TextStyle(new FontDescriptor()), type)
        {
        }
        /// <summary>
        /// Keeps the text before startIndex and returns the rest. For "hello world" and 5 it keeps
        /// "hello", returns " world" carrying the old merge flag, and sets this fragment's flag to
        /// true. A startIndex equal to the length returns null and changes nothing; a startIndex
        /// past the length makes Substring throw.
        /// </summary>
        public Fragment GetSubFragment(int startIndex)
        {
            Fragment fragment;
            if (startIndex != text.Length)
            {
                fragment = new Fragment(
                    text.Substring(startIndex),
                    Style,
                    this.FragmentType);

                text = text.Remove(startIndex, fragment.Text.Length);

                fragment.TextMetric = TextMetric.EmptyTextMetric;
                fragment.shouldBeMerged = this.shouldBeMerged;

                this.TextMetric = TextMetric.EmptyTextMetric;
                this.shouldBeMerged = true;
            }
            else
            {
                fragment = null;
            }

            return fragment;
        }

        public void Merge(Fragment fragment)
        {
            text += fragment.Text;
            this.TextMetric = TextMetric.EmptyTextMetric;
            this.shouldBeMerged = fragment.ShouldBeMerged;
        }

        public TextMetric TextMetric
        {
            get
            {
                return textMetric;
            }
            set
            {
                this.textMetric = value;
            }
        }

        public TextStyle Style
        {
            get
            {
                return this.style;
            }
        }

        public string Text
        {
            get
            {
                return text;
            }
        }

        public FragmentType FragmentType
        {
            get
            {
                return fragmentType;
            }
        }

        public bool ShouldBeMerged
        {
            get
            {
                return shouldBeMerged;
            }
        }

        public override string ToString()
        {
            return this.Text;
        }

        private TextMetric textMetric;
        private TextStyle style;
        private string text;
        private FragmentType fragmentType;
        private bool shouldBeMerged;
    }
}
