/*
 * Serializes the same authentication fields as CM_AUTH_BASE in the same order, but ends after
 * pushNotificationKey, with no clientCommonVersion or source. It derives from Packet directly
 * rather than from CM_AUTH_BASE, so a layout change there does not reach this type; its own read
 * and write orders must still match each other.
 */
using TeenPatti.Config;

namespace TeenPatti.Network.Packets {

	public class CM_AUTH_BASE_REMOVED_IN_156 : BranoVex.Network.Packets.Packet {
		public DeviceType deviceType;
		public string deviceId;
		public bool resumingGame;
		public string adKey;
		public int clientVersion;
		public long localTime;
		public short countryCode;
		public string pushNotificationKey;

		protected override void ReadPacketData(BranoVex.Network.IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, BranoVex.Network.Packets.IPacketFactory pf) {
			deviceType = (TeenPatti.Network.DeviceType) protocol.ReadEnum(buffer, typeof(TeenPatti.Network.DeviceType));
			deviceId = protocol.ReadString(buffer);
			resumingGame = protocol.ReadBool(buffer);
			adKey = protocol.ReadString(buffer);
			clientVersion = protocol.ReadInt(buffer);
			localTime = protocol.ReadLong(buffer);
			countryCode = protocol.ReadShort(buffer);
			pushNotificationKey = protocol.ReadString(buffer);

		}

		protected override void WritePacketData(BranoVex.Network.IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, BranoVex.Network.Packets.IPacketFactory pf) {
			// deviceType goes out as a single byte, so the cast keeps only the enum's low eight
			// bits.
			protocol.WriteByte(buffer, (byte)deviceType);
			protocol.WriteString(buffer, deviceId);
			protocol.WriteBool(buffer, resumingGame);
			protocol.WriteString(buffer, adKey);
			protocol.WriteInt(buffer, clientVersion);
			protocol.WriteLong(buffer, localTime);
			protocol.WriteShort(buffer, countryCode);
			protocol.WriteString(buffer, pushNotificationKey);

		}
	}
}
