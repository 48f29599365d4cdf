/*
 * Reports an accepted side show: a long game id, then requester, requested and winner seat bytes.
 * The three seats share one type, so only their order on read and write tells them apart.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;
using UnityEngine;

namespace TeenPatti.Network.Packets {
	public class SM_SIDE_SHOW_ACCEPTED: Packet {
		public long gameId;

		public byte requesterSeatId;
		public byte requestedSeatId;

		public byte winnerSeat;

		public SM_SIDE_SHOW_ACCEPTED() {
		}

		protected override void ReadPacketData( IProtocol protocol, ByteBuffer buffer, IPacketFactory pf ) {
			gameId = protocol.ReadLong( buffer );
			requesterSeatId = protocol.ReadByte( buffer );
			requestedSeatId = protocol.ReadByte( buffer );
			winnerSeat = protocol.ReadByte( buffer );
		}

		protected override void WritePacketData( IProtocol protocol, ByteBuffer buffer, IPacketFactory pf ) {
			protocol.WriteLong( buffer, gameId );
			protocol.WriteByte( buffer, requesterSeatId );
			protocol.WriteByte( buffer, requestedSeatId );
			protocol.WriteByte( buffer, winnerSeat );
		}
	}
}
