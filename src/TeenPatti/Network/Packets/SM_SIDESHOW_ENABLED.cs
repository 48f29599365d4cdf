/*
 * Signals by its type alone: it has no fields, and both read and write leave the buffer untouched.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;
using UnityEngine;

namespace TeenPatti.Network.Packets {
	public class SM_SIDESHOW_ENABLED: Packet {

		public SM_SIDESHOW_ENABLED() {
		}

		protected override void ReadPacketData( IProtocol protocol, ByteBuffer buffer, IPacketFactory pf ) {

		}

		protected override void WritePacketData( IProtocol protocol, ByteBuffer buffer, IPacketFactory pf ) {
		}
	}
}
