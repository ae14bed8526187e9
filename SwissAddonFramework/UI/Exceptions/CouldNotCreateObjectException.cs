using System;

namespace SwissAddonFramework.UI.Exceptions
{
    /// <summary>
    /// The framework could not create the wrapper of a client object (a form or an item that the
    /// client does not have, e.g. on a user-defined form).
    /// </summary>
    public class CouldNotCreateObjectException : Exception
    {
    }
}
