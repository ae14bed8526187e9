/*
 * Holds a text and an optional associated object, raising TextChanged on every Text assignment,
 * even one that repeats the current value. ToString returns the text.
 */
using System;

namespace GarteTo.Reporting.Designer.RibbonUI.Localization
{
    class LocalizationWrap
    {
        private string _text = string.Empty;

        public string Text
        {
            get { return _text; }
            set
            {
                _text = value;
                OnTextChanged();
            }
        }

        public object AssociatedObject
        {
            get;
            set;
        }

        public event EventHandler TextChanged;

        public LocalizationWrap(object associatedObject)
        {
            AssociatedObject = associatedObject;
        }

        public LocalizationWrap()
        {
        }

        public void OnTextChanged()
        {
            // With no subscribers the event is null and nothing is raised.
            if (TextChanged != null)
                TextChanged(this, EventArgs.Empty);
        }

        public override string ToString()
        {
            return Text;
        }
    }
}
