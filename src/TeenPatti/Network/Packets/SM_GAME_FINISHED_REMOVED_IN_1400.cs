/*
 * Carries the winning seat ids and the pot: a short count, one byte per seat, then a long. The
 * seats are plain bytes rather than nested packets, so no length framing is involved.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;
using UnityEngine;

namespace TeenPatti.Network.Packets {
	public class SM_GAME_FINISHED_REMOVED_IN_1400: Packet {
		public byte[] winnerSeats;
		public long pot;

		public SM_GAME_FINISHED_REMOVED_IN_1400() { }

		protected override void ReadPacketData( IProtocol protocol, ByteBuffer buffer, IPacketFactory pf ) {
			winnerSeats = new byte[buffer.getShort()];
			for ( int i = 0; i < winnerSeats.Length; i++ ) {
				winnerSeats[i] = protocol.ReadByte( buffer );
			}
			// The pot follows straight after the last seat byte. With an empty seat list it comes
			// right after the count.
			pot = protocol.ReadLong( buffer );
		}

		protected override void WritePacketData( IProtocol protocol, ByteBuffer buffer, IPacketFactory pf ) {
			protocol.WriteShort( buffer, winnerSeats.Length );
			for ( int i = 0; i < winnerSeats.Length; i++ ) {
				protocol.WriteByte( buffer, winnerSeats[i] );
			}
			protocol.WriteLong( buffer, pot );
		}
	}
}
