/*
 * Declares an exception derived from ApplicationException with four constructors that pass
 * nothing, a message, a message with an inner exception, or serialization data straight to the
 * base class.
 */
namespace BranoVex.Network.Buffer.Exceptions {
    using System;
    using System.Runtime.Serialization;

    public class BufferOverflowException : ApplicationException {
        public BufferOverflowException() : base() {
        }
        public BufferOverflowException(string message) : base(message) {
        }
        public BufferOverflowException(String message, Exception inner) : base(message, inner) {
        }
        protected BufferOverflowException(SerializationInfo info, StreamingContext context) : base(info, context) {
        }
    }
}
