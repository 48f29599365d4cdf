namespace TeenPatti.Network.Packets {
	/// <summary>
	/// Server message holding the URL the client opens to complete a carrier-billing purchase; its
	/// body is a single string.
	/// </summary>
	public class SM_BOKU_BUY_URL : BranoVex.Network.Packets.Packet {
		public string url;

		protected override void ReadPacketData(BranoVex.Network.IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, BranoVex.Network.Packets.IPacketFactory pf) {
			url = protocol.ReadString(buffer);
		}

		protected override void WritePacketData(BranoVex.Network.IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, BranoVex.Network.Packets.IPacketFactory pf) {
			protocol.WriteString(buffer, url);
		}
	}
}
