/*
 * Declares an ApplicationException subclass with no extra fields; its empty, message,
 * message-with-inner and protected serialization constructors all delegate directly to the
 * matching base constructor without further work.
 */
namespace BranoVex.Network.Buffer.Exceptions {
    using System;
    using System.Runtime.Serialization;

    public class IndexOutOfBoundsException : ApplicationException {
        public IndexOutOfBoundsException() : base() {
        }
        public IndexOutOfBoundsException(string message) : base(message) {
        }
        public IndexOutOfBoundsException(String message, Exception inner)
                : base(message, inner) {
        }
        protected IndexOutOfBoundsException(SerializationInfo info, StreamingContext context) : base(info, context) {
        }
    }
}
