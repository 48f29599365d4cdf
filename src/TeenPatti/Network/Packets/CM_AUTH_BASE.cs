/*
 * Carries the fields a client sends to authenticate: device type and id, a resume flag, an ad key,
 * client versions, its local clock, a country code, a push key and a client source. ReadPacketData
 * and WritePacketData walk these fields in one fixed order, so the two must change together.
 * CM_DEVICE_AUTH reuses both methods by calling the base.
 */
using TeenPatti.Config;

namespace TeenPatti.Network.Packets {

	public class CM_AUTH_BASE : BranoVex.Network.Packets.Packet {
		public DeviceType deviceType;
		public string deviceId;
		public bool resumingGame;
		public string adKey;
		public int clientVersion;
		public long localTime;
		public short countryCode;
		public string pushNotificationKey;
		public int clientCommonVersion;
		public ClientSource source;

		/// <summary>
		/// Each read takes the next bytes from the buffer, so this sequence must match the write
		/// order below field for field.
		/// </summary>
		protected override void ReadPacketData(BranoVex.Network.IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, BranoVex.Network.Packets.IPacketFactory pf) {
			deviceType = (TeenPatti.Network.DeviceType) protocol.ReadEnum(buffer, typeof(TeenPatti.Network.DeviceType));
			deviceId = protocol.ReadString(buffer);
			resumingGame = protocol.ReadBool(buffer);
			adKey = protocol.ReadString(buffer);
			clientVersion = protocol.ReadInt(buffer);
			localTime = protocol.ReadLong(buffer);
			countryCode = protocol.ReadShort(buffer);
			pushNotificationKey = protocol.ReadString(buffer);
			clientCommonVersion = protocol.ReadInt(buffer);
			source = (TeenPatti.Network.ClientSource) protocol.ReadEnum(buffer, typeof(TeenPatti.Network.ClientSource));

		}

		protected override void WritePacketData(BranoVex.Network.IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, BranoVex.Network.Packets.IPacketFactory pf) {
			// The enum is cast to one byte on write and decoded through ReadEnum on read; the same
			// pairing is used for source.
			protocol.WriteByte(buffer, (byte)deviceType);
			protocol.WriteString(buffer, deviceId);
			protocol.WriteBool(buffer, resumingGame);
			protocol.WriteString(buffer, adKey);
			protocol.WriteInt(buffer, clientVersion);
			protocol.WriteLong(buffer, localTime);
			protocol.WriteShort(buffer, countryCode);
			protocol.WriteString(buffer, pushNotificationKey);
			protocol.WriteInt(buffer, clientCommonVersion);
			protocol.WriteByte(buffer, (byte)source);

		}
	}
}
