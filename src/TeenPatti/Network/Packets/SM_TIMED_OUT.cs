/*
 * Reports a timeout for one seat in a game: a long game id followed by a byte seat id, handled in
 * the same order on read and write.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;
using UnityEngine;

namespace TeenPatti.Network.Packets {
	public class SM_TIMED_OUT: Packet {
		public long gameId;
		public byte seatId;

		public SM_TIMED_OUT() { }

		protected override void ReadPacketData( IProtocol protocol, ByteBuffer buffer, IPacketFactory pf ) {
			gameId = protocol.ReadLong( buffer );
			seatId = protocol.ReadByte( buffer );
		}

		protected override void WritePacketData( IProtocol protocol, ByteBuffer buffer, IPacketFactory pf ) {
			protocol.WriteLong( buffer, gameId );
			protocol.WriteByte( buffer, seatId );
		}
	}
}
