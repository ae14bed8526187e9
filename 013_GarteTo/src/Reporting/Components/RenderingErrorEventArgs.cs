/*
 * Wraps the exception given to the constructor for event handlers, together with a Handled flag
 * that starts false and any handler can set.
 */
using System;

namespace GarteTo.Reporting.Components
{
    public class RenderingErrorEventArgs : EventArgs
    {
        private Exception exception;
        private bool handled;

        public RenderingErrorEventArgs(Exception exception)
        {
            this.exception = exception;
        }

        public Exception Exception
        {
            get { return exception; }
        }

        public bool Handled
        {
            get { return handled; }
            set { handled = value; }
        }
    }
}
