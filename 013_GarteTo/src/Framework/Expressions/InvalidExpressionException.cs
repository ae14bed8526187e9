/*
 * Exception type for invalid expressions, with an optional message; it is serializable and visible
 * to COM.
 */
using System;

namespace GarteTo.Framework.Expressions
{
    [Serializable]
    [ExcludeDocumentation]
    [System.Runtime.InteropServices.ComVisible(true)]
    public class InvalidExpressionException : Exception
    {
        public InvalidExpressionException()
        {
        }

        public InvalidExpressionException(string message) : base(message) 
        {
        }
    }
}
