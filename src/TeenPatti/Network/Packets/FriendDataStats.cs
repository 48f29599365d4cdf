/*
 * Holds a friend's totals, namely points, biggest pot and pots won, and serializes them as long,
 * long, int in that order.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace TeenPatti.Network.Packets {

	public class FriendDataStats : Packet {

		public long totalPoints;
		public long biggestPot;
		public int potsWon;

		/// <summary>
		/// The two longs come first and the int last; reordering either method without the other
		/// would shift every field after the change.
		/// </summary>
		protected override void ReadPacketData(BranoVex.Network.IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, BranoVex.Network.Packets.IPacketFactory pf) {
			totalPoints = protocol.ReadLong(buffer);
			biggestPot = protocol.ReadLong(buffer);
			potsWon = protocol.ReadInt(buffer);

		}

		protected override void WritePacketData(BranoVex.Network.IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, BranoVex.Network.Packets.IPacketFactory pf) {
			protocol.WriteLong(buffer, totalPoints);
			protocol.WriteLong(buffer, biggestPot);
			protocol.WriteInt(buffer, potsWon);

		}
	}
}
