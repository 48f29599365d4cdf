/*
 * Describes a client action as a link type plus a variable list of string parameters, laid out as
 * a type byte, a short count and then each string.
 */
using TeenPatti.ClientActions;
using BranoVex.Network;
using BranoVex.Network.Packets;

namespace TeenPatti.Network.Packets {

	public class ClientActionLinkInfo : Packet {

		public ClientActionLinkType type;
		public string[] parameters;

		protected override void ReadPacketData(BranoVex.Network.IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, BranoVex.Network.Packets.IPacketFactory pf) {
			type = (ClientActionLinkType) protocol.ReadEnum(buffer, typeof(ClientActionLinkType));
			// The count is taken straight from the buffer, not through the protocol, and exactly
			// that many strings follow; a count of zero gives an empty array.
			parameters = new string[buffer.getShort()];
			for(int i = 0; i < parameters.Length; i++) {
				parameters[i] = protocol.ReadString(buffer);
			}
		}

		protected override void WritePacketData(BranoVex.Network.IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, BranoVex.Network.Packets.IPacketFactory pf) {
			protocol.WriteByte(buffer, (byte)type);
			// parameters must be non-null here, since its Length is written before the loop.
			protocol.WriteShort(buffer, parameters.Length);
			for(int i = 0; i < parameters.Length; i++) {
				protocol.WriteString(buffer, parameters[i]);
			}
		}
	}
}
