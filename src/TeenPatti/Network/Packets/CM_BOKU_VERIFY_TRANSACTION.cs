/*
 * Carries a product id and a transaction id as two strings, read and written in that order, so
 * both ends must agree that productId comes first on the wire.
 */
namespace TeenPatti.Network.Packets {
	public class CM_BOKU_VERIFY_TRANSACTION : BranoVex.Network.Packets.Packet {
		public string productId;

		public string transactionId;

		protected override void ReadPacketData(BranoVex.Network.IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, BranoVex.Network.Packets.IPacketFactory pf) {
			productId = protocol.ReadString(buffer);
			transactionId = protocol.ReadString(buffer);

		}

		protected override void WritePacketData(BranoVex.Network.IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, BranoVex.Network.Packets.IPacketFactory pf) {
			protocol.WriteString(buffer, productId);
			protocol.WriteString(buffer, transactionId);

		}
	}
}
