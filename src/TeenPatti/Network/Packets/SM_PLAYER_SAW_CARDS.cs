/*
 * Pairs a long game id with a byte seat id. Reader and writer keep the same order, game id first,
 * and there are no nested packets.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;
using UnityEngine;

namespace TeenPatti.Network.Packets {
	public class SM_PLAYER_SAW_CARDS: Packet {
		public long gameId;
		public byte seatId;

		public SM_PLAYER_SAW_CARDS() { }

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
