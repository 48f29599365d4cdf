/*
 * At game end, carries each seat's hand and the result of each pot as two short-counted arrays of
 * nested packets, seat hands first. Each element sits in a short length frame. After building each
 * element the reader jumps to the end of its frame, which keeps the second count at the offset
 * where it is expected.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;
using UnityEngine;
using TeenPatti;

namespace TeenPatti.Network.Packets {
	public class SM_GAME_FINISHED: Packet {
		public SeatHand[] seatHands;
		public PotResultPacketData[] potResults;

		public SM_GAME_FINISHED() { }

		protected override void ReadPacketData( IProtocol protocol, ByteBuffer buffer, IPacketFactory pf ) {
			seatHands = new SeatHand[buffer.getShort()];
			for ( int i = 0; i < seatHands.Length; i++ ) {
				var packetLength = protocol.ReadShort( buffer );
				var position = buffer.Position;
				seatHands[i] = (SeatHand)pf.CreatePacket( buffer, null );
				buffer.position( position + packetLength );
			}


			// This count can be read only after every seat-hand frame has been skipped. Swapping
			// the two loops here, or only in WritePacketData, would break both arrays.
			potResults = new PotResultPacketData[buffer.getShort()];
			for ( int i = 0; i < potResults.Length; i++ ) {
				var packetLength = protocol.ReadShort( buffer );
				var position = buffer.Position;
				potResults[i] = (PotResultPacketData)pf.CreatePacket( buffer, null );
				buffer.position( position + packetLength );
			}
		}

		protected override void WritePacketData( IProtocol protocol, ByteBuffer buffer, IPacketFactory pf ) {
			protocol.WriteShort( buffer, seatHands.Length );
			for ( int i = 0; i < seatHands.Length; i++ ) {
				protocol.WriteShort( buffer, 0 ); 
				seatHands[i].SetPacketId( pf.GetPacketId( seatHands[i] ) );
				seatHands[i].WritePacketBody( protocol, buffer, pf );
			}

			// Follows the read order: seat hands first, then pot results.
			protocol.WriteShort( buffer, potResults.Length );
			for ( int i = 0; i < potResults.Length; i++ ) {
				protocol.WriteShort( buffer, 0 ); 
				potResults[i].SetPacketId( pf.GetPacketId( potResults[i] ) );
				potResults[i].WritePacketBody( protocol, buffer, pf );
			}
		}
	}
}
