/*
 * Serializes a shorter authentication record of five fields, from device type through client
 * version, deriving from Packet directly rather than from CM_AUTH_BASE, and is marked as a
 * PreloadingPacket.
 */
using BranoVex.Network;
using TeenPatti.Config;

namespace TeenPatti.Network.Packets {

	public class CM_DEVICE_AUTH_REMOVED_IN_1400 : BranoVex.Network.Packets.Packet, PreloadingPacket {
		public DeviceType deviceType;
		public string deviceId;
		public bool resumingGame;
		public string adKey;
		public int clientVersion;

		protected override void ReadPacketData(BranoVex.Network.IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, BranoVex.Network.Packets.IPacketFactory pf) {
			deviceType = (TeenPatti.Network.DeviceType) protocol.ReadEnum(buffer, typeof(TeenPatti.Network.DeviceType));
			deviceId = protocol.ReadString(buffer);
			resumingGame = protocol.ReadBool(buffer);
			adKey = protocol.ReadString(buffer);
			clientVersion = protocol.ReadInt(buffer);

		}

		protected override void WritePacketData(BranoVex.Network.IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, BranoVex.Network.Packets.IPacketFactory pf) {
			// The device type takes one byte on the wire, cast from the enum; the matching read is
			// the ReadEnum call, and the remaining four fields follow in the same order as the
			// read.
			protocol.WriteByte(buffer, (byte)deviceType);
			protocol.WriteString(buffer, deviceId);
			protocol.WriteBool(buffer, resumingGame);
			protocol.WriteString(buffer, adKey);
			protocol.WriteInt(buffer, clientVersion);

		}
	}
}
