/*
 * Starts a new game with these fields, in the same order on read and write: game id, dealer seat,
 * a short-counted list of seat bytes, and the game type as an enum.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;
using UnityEngine;
using TeenPatti;
using TeenPatti.Game;

namespace TeenPatti.Network.Packets {
	public class SM_GAME_START: Packet {
		public long gameId;
		// seat id of the dealer
		public byte dealerSeat;
		// seat id's of the new table state (can contain gaps)
		public byte[] gamersSeats;
		public TeenPattiGameType gameType;

		public SM_GAME_START() { }

		protected override void ReadPacketData( IProtocol protocol, ByteBuffer buffer, IPacketFactory pf ) {
			gameId = protocol.ReadLong( buffer );
			dealerSeat = protocol.ReadByte( buffer );
			// This short count sizes gamersSeats, and one byte is read for each entry.
			var numOpponents = buffer.getShort();
			gamersSeats = new byte[numOpponents];
			for ( int i = 0; i < numOpponents; i++ ) {
				gamersSeats[i] = protocol.ReadByte( buffer );
			}
			gameType = (TeenPattiGameType) protocol.ReadEnum( buffer, typeof(TeenPattiGameType) );
		}

		protected override void WritePacketData( IProtocol protocol, ByteBuffer buffer, IPacketFactory pf ) {
			protocol.WriteLong( buffer, gameId );
			protocol.WriteByte( buffer, dealerSeat );
			// The cast keeps the count field a short to match getShort on read. Lengths above
			// 32767 would wrap.
			protocol.WriteShort( buffer, (short)gamersSeats.Length );
			for ( int i = 0; i < gamersSeats.Length; i++ ) {
				protocol.WriteByte( buffer, gamersSeats[i] );
			}
			// The game type is written as a single byte, so values above 255 would be truncated.
			protocol.WriteByte( buffer, (byte)gameType );
		}
	}
}
