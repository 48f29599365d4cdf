/*
 * Carries the slotHands array of SeatHand packets, encoded as a short count followed by one nested
 * packet per element, each in a short length frame. After the factory builds each hand, the reader
 * moves the cursor to the end of that hand's frame, so the next frame starts in the right place.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;
using UnityEngine;

namespace TeenPatti.Network.Packets {
	public class SM_POT_OVERFLOW: Packet {
		public SeatHand[] slotHands;

		public SM_POT_OVERFLOW() {
		}

		protected override void ReadPacketData( IProtocol protocol, ByteBuffer buffer, IPacketFactory pf ) {
			slotHands = new SeatHand[buffer.getShort()];
			for ( int i = 0; i < slotHands.Length; i++ ) {
				var packetLength = protocol.ReadShort( buffer );
				var position = buffer.Position;
				slotHands[i] = (SeatHand)pf.CreatePacket( buffer, null );
				buffer.position( position + packetLength );
			}
		}

		protected override void WritePacketData( IProtocol protocol, ByteBuffer buffer, IPacketFactory pf ) {
			// A zero count writes no frames, and the reader then builds an empty array.
			protocol.WriteShort( buffer, slotHands.Length );
			for ( int i = 0; i < slotHands.Length; i++ ) {
				protocol.WriteShort( buffer, 0 ); 
				slotHands[i].SetPacketId( pf.GetPacketId( slotHands[i] ) );
				slotHands[i].WritePacketBody( protocol, buffer, pf );
			}
		}
	}
}
