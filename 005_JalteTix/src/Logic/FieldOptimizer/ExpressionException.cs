/*
 * Exception carrying a message; outside derived classes only the message-only constructor can be
 * used.
 */
using System;

namespace JalteTix.Logic.FieldOptimizer
{
    class ExpressionException : Exception
    {
        internal ExpressionException(string msg) : base(msg) {
        }

        protected ExpressionException(string msg, Exception e) : base(msg, e) {
        }

        protected ExpressionException() {
        }
    }
}
