/*
 * Announces a side-show request. On the wire come the game id, the from and to seat bytes, the int
 * removed_cost, the long cost, then a short count of PotAction packets. Each action sits in a
 * short length frame, and the reader skips to the end of that frame after the factory builds the
 * action.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;
using UnityEngine;
using TeenPatti;
using TeenPatti.Game;

namespace TeenPatti.Network.Packets {
	public class SM_SIDE_SHOW_REQUESTED: Packet {
		public long gameId;
		public byte fromSeatId;
		public byte toSeatId;
		// retired, superseded by cost but still part of the message
		public int removed_cost;
		public long cost;

		public PotAction[] potActions;

		public SM_SIDE_SHOW_REQUESTED() { }

		protected override void ReadPacketData( IProtocol protocol, ByteBuffer buffer, IPacketFactory pf ) {
			gameId = protocol.ReadLong( buffer );
			fromSeatId = protocol.ReadByte( buffer );
			toSeatId = protocol.ReadByte( buffer );
			// Reading this int keeps cost and the action list at their offsets. Dropping it would
			// shift every later field by the int's width.
			removed_cost = protocol.ReadInt( buffer );
			cost = protocol.ReadLong( buffer );
			potActions = new PotAction[buffer.getShort()];
			for ( int i = 0; i < potActions.Length; i++ ) {
				var packetLength = protocol.ReadShort( buffer );
				var position = buffer.Position;
				potActions[i] = (PotAction)pf.CreatePacket( buffer, null );
				buffer.position( position + packetLength );
			}
		}

		protected override void WritePacketData( IProtocol protocol, ByteBuffer buffer, IPacketFactory pf ) {
			protocol.WriteLong( buffer, gameId );
			protocol.WriteByte( buffer, fromSeatId );
			protocol.WriteByte( buffer, toSeatId );
			// Must still be written, because the reader expects it before cost.
			protocol.WriteInt( buffer, removed_cost );
			protocol.WriteLong( buffer, cost );
			protocol.WriteShort( buffer, potActions.Length );
			for ( int i = 0; i < potActions.Length; i++ ) {
				protocol.WriteShort( buffer, 0 ); 
				potActions[i].SetPacketId( pf.GetPacketId( potActions[i] ) );
				potActions[i].WritePacketBody( protocol, buffer, pf );
			}
		}
	}
}
