/*
 * PING and PONG carry no payload: both read and write methods are empty, so neither touches the
 * buffer and only the packet type tells one from the other.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace TeenPatti.Network.Packets {
	public class PING: Packet {

		public PING() {
		}

		protected override void ReadPacketData( IProtocol protocol, ByteBuffer buffer, IPacketFactory pf ) {
		}

		protected override void WritePacketData( IProtocol protocol, ByteBuffer buffer, IPacketFactory pf ) {
		}
	}

	public class PONG: Packet {
		public PONG() {
		}

		protected override void ReadPacketData( IProtocol protocol, ByteBuffer buffer, IPacketFactory pf ) {
		}

		protected override void WritePacketData( IProtocol protocol, ByteBuffer buffer, IPacketFactory pf ) {
		}
	}
}
