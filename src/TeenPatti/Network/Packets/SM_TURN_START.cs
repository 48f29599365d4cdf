/*
 * Opens a turn with flat fields only, in the same order on read and write: game id, current
 * player's seat, pot, the retired int stake, flags for bet, side show and show, then the current
 * stake as a long and the server turn end time.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;
using UnityEngine;

namespace TeenPatti.Network.Packets {
	public class SM_TURN_START: Packet {
		public long gameId;
		public byte currentPlayerSeat;
		public long pot;
		// retired, superseded by currentStake but still part of the message
		public int removed_currentStake;

		public bool betAllowed;
		public bool sideShowAllowed;
		public bool showAllowed;
		public long currentStake;
		/// <summary>
		/// Carried as a raw long. Nothing here converts it to local time or fixes its unit.
		/// </summary>
		public long serverTurnEndTime;

		public SM_TURN_START() { }
		
		protected override void ReadPacketData( IProtocol protocol, ByteBuffer buffer, IPacketFactory pf ) {
			gameId = protocol.ReadLong( buffer );
			currentPlayerSeat = protocol.ReadByte( buffer );
			pot = protocol.ReadLong( buffer );
			// This int sits between pot and the three flags. Skipping it would make the flags read
			// from the int's bytes and shift currentStake and serverTurnEndTime.
			removed_currentStake = protocol.ReadInt( buffer );
			betAllowed = protocol.ReadBool( buffer );
			sideShowAllowed = protocol.ReadBool( buffer );
			showAllowed = protocol.ReadBool( buffer );
			currentStake = protocol.ReadLong( buffer );
			serverTurnEndTime = protocol.ReadLong( buffer );
		}

		protected override void WritePacketData( IProtocol protocol, ByteBuffer buffer, IPacketFactory pf ) {
			protocol.WriteLong( buffer, gameId );
			protocol.WriteByte( buffer, currentPlayerSeat );
			protocol.WriteLong( buffer, pot );
			// Written in the same slot the reader expects, even though currentStake supersedes it.
			protocol.WriteInt( buffer, removed_currentStake );
			protocol.WriteBool( buffer, betAllowed );
			protocol.WriteBool( buffer, sideShowAllowed );
			protocol.WriteBool( buffer, showAllowed );
			protocol.WriteLong( buffer, currentStake );
			protocol.WriteLong( buffer, serverTurnEndTime );
		}
	}
}
