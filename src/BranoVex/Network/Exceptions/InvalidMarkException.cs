/*
 * Declares an ApplicationException subclass in the Network.Exceptions namespace, apart from the
 * buffer exceptions, with empty, message, message-and-inner and protected serialization
 * constructors forwarding to base.
 */
namespace BranoVex.Network.Exceptions {
    using System;
    using System.Runtime.Serialization;

    public class InvalidMarkException : ApplicationException {
        public InvalidMarkException() : base() {
        }
        public InvalidMarkException(string message) : base(message) {
        }
        public InvalidMarkException(String message, Exception inner)
                : base(message, inner) {
        }
        protected InvalidMarkException(SerializationInfo info, StreamingContext context) : base(info, context) {
        }
    }

}
