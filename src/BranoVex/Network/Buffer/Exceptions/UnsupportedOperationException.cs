/*
 * Declares an ApplicationException subclass whose four constructors, from parameterless to the
 * protected serialization form, simply forward their arguments to the corresponding base
 * constructors unchanged.
 */
namespace BranoVex.Network.Buffer.Exceptions {
	using System;
	using System.Runtime.Serialization;

	public class UnsupportedOperationException : ApplicationException {
		public UnsupportedOperationException() : base() {
		}
		public UnsupportedOperationException(string message) : base(message) {
		}
		public UnsupportedOperationException(String message, Exception inner)
				: base(message, inner) {
		}
		protected UnsupportedOperationException(SerializationInfo info, StreamingContext context) : base(info, context) {
		}
	}
}
