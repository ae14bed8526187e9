using System;

namespace rensaFen
{
    /// <summary>
    /// Stops a layout run on purpose (e.g. a report script or a check aborts printing); the
    /// message is shown to the user.
    /// </summary>
    public class AbortLayoutException : LayoutException
    {
        public AbortLayoutException(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// The user cancelled the parameter form of a layout; the run ends without a message.
    /// </summary>
    public class AbortParamFormException : Exception
    {
        public AbortParamFormException()
            : base("Parameter form cancelled")
        {
        }
    }
}
