/*
 * Defines an ApplicationException subclass that adds no state of its own; each of its four
 * constructors, including the protected serialization one, forwards its arguments unchanged to the
 * base.
 */
namespace BranoVex.Network.Buffer.Exceptions {
    using System;
    using System.Runtime.Serialization;

    public class BufferUnderflowException : ApplicationException {
        public BufferUnderflowException() : base() {
        }
        public BufferUnderflowException(string message) : base(message) {
        }
        public  BufferUnderflowException(String message, Exception inner)
                : base(message, inner) {
        }
        protected BufferUnderflowException(SerializationInfo info, StreamingContext context) : base(info, context) {
        }
    }
}
