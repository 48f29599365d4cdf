/*
 * Announces a show request: the requesting and other seat bytes, an allIn flag, then a
 * short-counted array of PotAction packets, each in a short length frame. The reader jumps to the
 * end of each frame after the factory builds the action.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;
using UnityEngine;

namespace TeenPatti.Network.Packets {
	public class SM_SHOW_REQUESTED: Packet {
		public byte requestingSeatId;
		public byte otherSeatId;
		public bool allIn;
		public PotAction[] potActions;

		public SM_SHOW_REQUESTED() {
		}

		protected override void ReadPacketData( IProtocol protocol, ByteBuffer buffer, IPacketFactory pf ) {
			requestingSeatId = protocol.ReadByte( buffer );
			otherSeatId = protocol.ReadByte( buffer );
			allIn = protocol.ReadBool( buffer );
			// The count follows the three fixed fields. A count of zero leaves nothing after it.
			potActions = new PotAction[buffer.getShort()];
			for ( int i = 0; i < potActions.Length; i++ ) {
				var packetLength = protocol.ReadShort( buffer );
				var position = buffer.Position;
				potActions[i] = (PotAction)pf.CreatePacket( buffer, null );
				buffer.position( position + packetLength );
			}
		}

		protected override void WritePacketData( IProtocol protocol, ByteBuffer buffer, IPacketFactory pf ) {
			protocol.WriteByte( buffer, requestingSeatId );
			protocol.WriteByte( buffer, otherSeatId );
			protocol.WriteBool( buffer, allIn );
			// Written after allIn so the reader finds the count where it expects it.
			protocol.WriteShort( buffer, potActions.Length );
			for ( int i = 0; i < potActions.Length; i++ ) {
				protocol.WriteShort( buffer, 0 ); 
				potActions[i].SetPacketId( pf.GetPacketId( potActions[i] ) );
				potActions[i].WritePacketBody( protocol, buffer, pf );
			}
		}
	}
}
