/*
 * Carries a single string registration id as its whole body, encoded by the protocol's string
 * writer.
 */
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace TeenPatti.Network.Packets {

    public class CM_REGISTER_DEVICE_PUSH_NOTIFICATION : Packet {
        public string pushNotificationRegId;

        public CM_REGISTER_DEVICE_PUSH_NOTIFICATION () {}

        protected override void ReadPacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            // The string's framing is left to protocol, so reader and writer must use the same
            // protocol.
            pushNotificationRegId = protocol.ReadString (buffer);
        }

        protected override void WritePacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            protocol.WriteString (buffer, pushNotificationRegId);
        }


    }
}
