/*
 * Carries a required chip amount as a single long. It is the packet's only field, so the reader
 * and the writer each make one call and there is no field order to keep.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;
using UnityEngine;

namespace TeenPatti.Network.Packets {
	public class SM_INSUFFICIENT_TABLE_BALANCE: Packet {
		
		public long requiredChips;

		public SM_INSUFFICIENT_TABLE_BALANCE() {
		}

		protected override void ReadPacketData( IProtocol protocol, ByteBuffer buffer, IPacketFactory pf ) {
			requiredChips = protocol.ReadLong( buffer );
		}

		protected override void WritePacketData( IProtocol protocol, ByteBuffer buffer, IPacketFactory pf ) {
			protocol.WriteLong( buffer, requiredChips );
		}
	}
}
