namespace TeenPatti.Network.Packets {
	/// <summary>
	/// Server message reporting that a carrier-billing purchase could not be prepared; its body is
	/// a single message string.
	/// </summary>
	public class SM_BOKU_PREPARE_FAILED : BranoVex.Network.Packets.Packet {
		public string msg;

		protected override void ReadPacketData(BranoVex.Network.IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, BranoVex.Network.Packets.IPacketFactory pf) {
			msg = protocol.ReadString(buffer);
		}

		protected override void WritePacketData(BranoVex.Network.IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, BranoVex.Network.Packets.IPacketFactory pf) {
			protocol.WriteString(buffer, msg);
		}
	}
}
