/*
 * Exception subclass adding nothing but message and optional inner-exception constructors.
 */
using System;

namespace BrilaNix.Logic {
    class UDTHandlerException : Exception {
        public UDTHandlerException(string message) : base(message) { }
        public UDTHandlerException(string message, Exception ex) : base(message, ex) { }
    }
}
