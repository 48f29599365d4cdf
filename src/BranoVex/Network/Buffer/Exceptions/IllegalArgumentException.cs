/*
 * Provides an exception type over ApplicationException whose constructors take no argument, a
 * message, a message plus inner cause, or serialization info, and hand each to base.
 */
namespace BranoVex.Network.Buffer.Exceptions {
	using System;
	using System.Runtime.Serialization;

	public class IllegalArgumentException : ApplicationException {
		public IllegalArgumentException() : base() {
		}
		public IllegalArgumentException(string message) : base(message) {
		}
		public IllegalArgumentException(String message, Exception inner)
				: base(message, inner) {
		}
		protected IllegalArgumentException(SerializationInfo info, StreamingContext context) : base(info, context) {
		}
	}
}
