/*
 * Describes one level as its number, an experience value held as a long, a name and a chips bonus,
 * serialized in that order. SM_LEVEL_TEMPLATES carries an array of these records, each behind its
 * own length prefix.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace TeenPatti.Network.Packets {
	public class LevelTemplatePacketData : Packet {

		public int Level;
		public long Exp;
		public string Name;
		public int ChipsBonus;

		/// <summary>
		/// Exp is the only long here, between two ints; moving it on one side only would misread
		/// every field after it.
		/// </summary>
		protected override void ReadPacketData(BranoVex.Network.IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, BranoVex.Network.Packets.IPacketFactory pf) {
			Level = protocol.ReadInt(buffer);
			Exp = protocol.ReadLong(buffer);
			Name = protocol.ReadString(buffer);
			ChipsBonus = protocol.ReadInt(buffer);

		}

		protected override void WritePacketData(BranoVex.Network.IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, BranoVex.Network.Packets.IPacketFactory pf) {
			protocol.WriteInt(buffer, Level);
			protocol.WriteLong(buffer, Exp);
			protocol.WriteString(buffer, Name);
			protocol.WriteInt(buffer, ChipsBonus);

		}
	}
}
