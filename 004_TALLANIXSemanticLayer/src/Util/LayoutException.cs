using System;

namespace rensaFen
{
    /// <summary>
    /// An error in a layout, its queries or its print run; the message is shown to the user.
    /// </summary>
    public class LayoutException : Exception
    {
        public LayoutException(string message)
            : base(message)
        {
        }
    }
}
