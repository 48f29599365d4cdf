/*
 * Carries the requester's and the requested seat's hands as two TeenpattiHand packets, each in a
 * short length frame. There are no fixed fields, so the first length prefix starts the payload.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;
using UnityEngine;

namespace TeenPatti.Network.Packets {
	public class SM_SIDE_SHOW_ACCEPTED_DETAILS: Packet {

		public TeenpattiHand requesterHand;
		public TeenpattiHand requestedHand;

		public SM_SIDE_SHOW_ACCEPTED_DETAILS() {
		}

		protected override void ReadPacketData( IProtocol protocol, ByteBuffer buffer, IPacketFactory pf ) {
			var packetLength1 = protocol.ReadShort( buffer );
			var position1 = buffer.Position;
			requesterHand = (TeenpattiHand)pf.CreatePacket( buffer, null );
			// Jumping to the end of the first frame is what puts the cursor on the second length
			// prefix. For example, position1 100 and packetLength1 18 place it at 118.
			buffer.position( position1 + packetLength1 );
			var packetLength2 = protocol.ReadShort( buffer );
			var position2 = buffer.Position;
			requestedHand = (TeenpattiHand)pf.CreatePacket( buffer, null );
			buffer.position( position2 + packetLength2 );
		}

		protected override void WritePacketData( IProtocol protocol, ByteBuffer buffer, IPacketFactory pf ) {
			// Writes follow the read order, requester hand first.
			protocol.WriteShort( buffer, 0 ); 
			requesterHand.SetPacketId( pf.GetPacketId( requesterHand ) );
			requesterHand.WritePacketBody( protocol, buffer, pf );
			protocol.WriteShort( buffer, 0 ); 
			requestedHand.SetPacketId( pf.GetPacketId( requestedHand ) );
			requestedHand.WritePacketBody( protocol, buffer, pf );
		}
	}
}
