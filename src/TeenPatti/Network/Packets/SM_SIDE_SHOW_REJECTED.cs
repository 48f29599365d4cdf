/*
 * Reports a rejected side show: a long game id, then the requester and requested seat bytes. Read
 * and write use the same order, and since both seats are bytes, only their position tells them
 * apart.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;
using UnityEngine;
using TeenPatti;
using TeenPatti.Game;

namespace TeenPatti.Network.Packets {
	public class SM_SIDE_SHOW_REJECTED: Packet {
		public long gameId;
		public byte requesterSeat;
		public byte requestedSeat;

		public SM_SIDE_SHOW_REJECTED() { }

		protected override void ReadPacketData( IProtocol protocol, ByteBuffer buffer, IPacketFactory pf ) {
			gameId = protocol.ReadLong( buffer );
			requesterSeat = protocol.ReadByte( buffer );
			requestedSeat = protocol.ReadByte( buffer );
		}

		protected override void WritePacketData( IProtocol protocol, ByteBuffer buffer, IPacketFactory pf ) {
			protocol.WriteLong( buffer, gameId );
			protocol.WriteByte( buffer, requesterSeat );
			protocol.WriteByte( buffer, requestedSeat );
		}
	}
}
