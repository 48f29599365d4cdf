/*
 * Defines an exception extending ApplicationException that carries only what the base holds; the
 * four constructors cover the empty, message, message-and-inner and deserialization cases by
 * forwarding to base.
 */
namespace BranoVex.Network.Buffer.Exceptions {
    using System;
    using System.Runtime.Serialization;

    public class ReadOnlyBufferException : ApplicationException {
        public ReadOnlyBufferException() : base() {
        }
        public ReadOnlyBufferException(string message) : base(message) {
        }
        public ReadOnlyBufferException(String message, Exception inner)
                : base(message, inner) {
        }
        protected ReadOnlyBufferException(SerializationInfo info, StreamingContext context) : base(info, context) {
        }
    }
}
