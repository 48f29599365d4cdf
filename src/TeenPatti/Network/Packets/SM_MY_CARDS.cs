/*
 * Delivers a hand for a game: the long game id, then a TeenpattiHand nested inside a short length
 * frame.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;
using UnityEngine;

namespace TeenPatti.Network.Packets {
	public class SM_MY_CARDS: Packet {

		public long gameId;
		public TeenpattiHand hand;

		public SM_MY_CARDS() { }

		protected override void ReadPacketData( IProtocol protocol, ByteBuffer buffer, IPacketFactory pf ) {
			gameId = protocol.ReadLong( buffer );
			var packetLength = protocol.ReadShort( buffer );
			var position = buffer.Position;
			hand = (TeenpattiHand)pf.CreatePacket( buffer, null );
			// Jumping to position + packetLength leaves the cursor at the end of the frame,
			// whatever number of bytes the hand reader consumed.
			buffer.position( position + packetLength );
		}

		protected override void WritePacketData( IProtocol protocol, ByteBuffer buffer, IPacketFactory pf ) {
			protocol.WriteLong( buffer, gameId );
			protocol.WriteShort( buffer, 0); 
			hand.SetPacketId( pf.GetPacketId( hand ) );
			hand.WritePacketBody( protocol, buffer, pf );
		}
	}
}
