/*
 * Sends the device model and operating system as two strings; both methods keep the model first,
 * so swapping either pair of lines would swap the two values on the receiving side.
 */
namespace TeenPatti.Network.Packets {
	public class CM_CLIENT_DETAILS : BranoVex.Network.Packets.Packet {

		public string deviceModel;
		public string operatingSystem;
		protected override void ReadPacketData(BranoVex.Network.IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, BranoVex.Network.Packets.IPacketFactory pf) {
			deviceModel = protocol.ReadString(buffer);
			operatingSystem = protocol.ReadString(buffer);
		}

		protected override void WritePacketData(BranoVex.Network.IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, BranoVex.Network.Packets.IPacketFactory pf) {
			protocol.WriteString(buffer, deviceModel);
			protocol.WriteString(buffer, operatingSystem);
		}
	}
}
