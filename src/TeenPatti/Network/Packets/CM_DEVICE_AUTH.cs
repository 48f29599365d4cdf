/*
 * Reuses the CM_AUTH_BASE layout unchanged: both overrides only call the base, so the wire format
 * is exactly the base fields, and the type adds the PreloadingPacket marker.
 */
using BranoVex.Network;

namespace TeenPatti.Network.Packets {

	public class CM_DEVICE_AUTH : CM_AUTH_BASE, PreloadingPacket {
		protected override void ReadPacketData(BranoVex.Network.IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, BranoVex.Network.Packets.IPacketFactory pf) {
			base.ReadPacketData(protocol, buffer, pf);
		}

		protected override void WritePacketData(BranoVex.Network.IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, BranoVex.Network.Packets.IPacketFactory pf) {
			base.WritePacketData(protocol, buffer, pf);
		}
	}
}
