/*
 * Defines the leaderboard exchange. CM_REQUEST_LEADERBOARD sends a board type and a start/end
 * pair. SM_RESPONSE_LEADERBOARD returns LeaderBoardPlayer entries followed by the board type. Each
 * player entry is a name, three longs and an int level, read and written in the same order. In the
 * response, every player sits inside a short length frame, and the reader jumps to the end of each
 * frame after the factory builds it, so the trailing board type is found at the right offset.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;
using UnityEngine;
using TeenPatti;
using TeenPatti.Notification;
using TeenPatti.Leaderboard;

namespace TeenPatti.Network.Packets {
	public class LeaderBoardPlayer: Packet {
		public string 	playerName;
		public long 	facebookId;
		public long		value;
		public long		playerId;
		public int		level;

		public LeaderBoardPlayer() {
		}

		protected override void ReadPacketData( IProtocol protocol, ByteBuffer buffer, IPacketFactory pf ) {
			playerName  = protocol.ReadString( buffer);
			facebookId  = protocol.ReadLong( buffer);
			value  		= protocol.ReadLong( buffer);
			playerId  	= protocol.ReadLong( buffer);
			level 		= protocol.ReadInt( buffer );
		}

		protected override void WritePacketData( IProtocol protocol, ByteBuffer buffer, IPacketFactory pf ) {
			protocol.WriteString( buffer, playerName );
			protocol.WriteLong( buffer, facebookId );
			protocol.WriteLong( buffer, value );
			protocol.WriteLong( buffer, playerId );
			protocol.WriteInt( buffer, level );
		}
	}

	public class CM_REQUEST_LEADERBOARD: Packet {
		public LeaderBoardType leaderBoardType;
		/// <summary>
		/// start and end are sent exactly as set. Nothing here checks that start does not exceed
		/// end or that either one is non-negative.
		/// </summary>
		public int start;
		public int end;

		public CM_REQUEST_LEADERBOARD() {
		}

		protected override void ReadPacketData( IProtocol protocol, ByteBuffer buffer, IPacketFactory pf ) {
			leaderBoardType = (LeaderBoardType) protocol.ReadEnum(buffer, typeof(LeaderBoardType));
			start = protocol.ReadInt(buffer);
			end = protocol.ReadInt(buffer);
		}

		protected override void WritePacketData( IProtocol protocol, ByteBuffer buffer, IPacketFactory pf ) {
			// The board type is written as one byte and converted back through ReadEnum, so values
			// must fit in 0–255.
			protocol.WriteByte(buffer, (byte)leaderBoardType);
			protocol.WriteInt( buffer, start );
			protocol.WriteInt( buffer, end );
		}
	}

	public class SM_RESPONSE_LEADERBOARD: Packet {
		public LeaderBoardPlayer[] leaderBoardPlayer;
		public LeaderBoardType leaderBoardType;

		public SM_RESPONSE_LEADERBOARD() {
		}

		protected override void ReadPacketData( IProtocol protocol, ByteBuffer buffer, IPacketFactory pf ) {
			leaderBoardPlayer = new LeaderBoardPlayer[buffer.getShort()];
			for ( int i = 0; i < leaderBoardPlayer.Length; i++ ) {
				var packetLength = protocol.ReadShort( buffer );
				var position = buffer.Position;
				leaderBoardPlayer[i] = (LeaderBoardPlayer)pf.CreatePacket( buffer, null );
				buffer.position( position + packetLength );
			}
			// The board type follows all the player frames, so it can be read only after the loop
			// has skipped every frame.
			leaderBoardType = (LeaderBoardType) protocol.ReadEnum(buffer, typeof(LeaderBoardType));
		}

		protected override void WritePacketData( IProtocol protocol, ByteBuffer buffer, IPacketFactory pf ) {
			protocol.WriteShort( buffer, leaderBoardPlayer.Length );
			for ( int i = 0; i < leaderBoardPlayer.Length; i++ ) {
				protocol.WriteShort( buffer, 0 ); 
				leaderBoardPlayer[i].SetPacketId( pf.GetPacketId( leaderBoardPlayer[i] ) );
				leaderBoardPlayer[i].WritePacketBody( protocol, buffer, pf );
			}
			// Written last to match the read order.
			protocol.WriteByte(buffer, (byte)leaderBoardType);
		}
	}
}
