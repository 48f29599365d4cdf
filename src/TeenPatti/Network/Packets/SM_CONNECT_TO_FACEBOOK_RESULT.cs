namespace TeenPatti.Network.Packets {
	/// <summary>
	/// Server result of linking a social account: a success flag followed by a reward as an int, in
	/// that order.
	/// </summary>
	public class SM_CONNECT_TO_FACEBOOK_RESULT : BranoVex.Network.Packets.Packet {
		public bool success;
		public int reward;

		protected override void ReadPacketData(BranoVex.Network.IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, BranoVex.Network.Packets.IPacketFactory pf) {
			success = protocol.ReadBool(buffer);
			reward = protocol.ReadInt(buffer);
		}

		protected override void WritePacketData(BranoVex.Network.IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, BranoVex.Network.Packets.IPacketFactory pf) {
			protocol.WriteBool(buffer, success);
			protocol.WriteInt(buffer, reward);
		}
	}
}
