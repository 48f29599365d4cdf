/*
 * Reports the outcome of a show: game id, the requesting seat and its hand, the other seat and its
 * hand, the winning seat, and an int cost. Each hand is a TeenpattiHand inside its own short
 * length frame. Each frame has its own length and position variables.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;
using UnityEngine;

namespace TeenPatti.Network.Packets {
	public class SM_SHOW_RESULT_REMOVED_IN_1400: Packet {
		public long gameId;

		public byte requestingSeatId;
		public TeenpattiHand requestingHand;
		public byte otherSeatId;
		public TeenpattiHand otherHand;

		public byte winnerSeat;
		public int cost;

		public SM_SHOW_RESULT_REMOVED_IN_1400() {
		}

		protected override void ReadPacketData( IProtocol protocol, ByteBuffer buffer, IPacketFactory pf ) {
			gameId = protocol.ReadLong( buffer );
			requestingSeatId = protocol.ReadByte( buffer );
			var length1 = protocol.ReadShort( buffer );
			var position1 = buffer.Position;
			requestingHand = (TeenpattiHand)pf.CreatePacket( buffer, null );
			// Moving to the end of the first frame puts otherSeatId right after the requesting
			// hand. For example, position1 30 and length1 20 leave the cursor at 50.
			buffer.position( position1 + length1 );
			otherSeatId = protocol.ReadByte( buffer );
			var length2 = protocol.ReadShort( buffer );
			var position2 = buffer.Position;
			otherHand = (TeenpattiHand)pf.CreatePacket( buffer, null );
			buffer.position( position2 + length2 );
			// winnerSeat and cost are read only after the second frame has been skipped.
			winnerSeat = protocol.ReadByte( buffer );
			cost = protocol.ReadInt( buffer );
		}

		protected override void WritePacketData( IProtocol protocol, ByteBuffer buffer, IPacketFactory pf ) {
			protocol.WriteLong( buffer, gameId );
			protocol.WriteByte( buffer, requestingSeatId );
			// Each hand's slot and body are written between its seat byte and the next field, in
			// the order the reader expects.
			protocol.WriteShort( buffer, 0 ); 
			requestingHand.SetPacketId( pf.GetPacketId( requestingHand ) );
			requestingHand.WritePacketBody( protocol, buffer, pf );
			protocol.WriteByte( buffer, otherSeatId );
			protocol.WriteShort( buffer, 0 ); 
			otherHand.SetPacketId( pf.GetPacketId( otherHand ) );
			otherHand.WritePacketBody( protocol, buffer, pf );
			protocol.WriteByte( buffer, winnerSeat );
			protocol.WriteInt( buffer, cost );
		}
	}
}
