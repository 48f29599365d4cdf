/*
 * Packet whose whole body is one product id string, written by WritePacketData and read back by
 * ReadPacketData as that single string.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;
namespace TeenPatti.Network.Packets{
public class CM_BOKU_PREPARE_PURCHASE : Packet {
    public string productId;

    public CM_BOKU_PREPARE_PURCHASE() {
    }

    protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
        this.productId = protocol.ReadString(buffer);
    }

    protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
        protocol.WriteString(buffer, this.productId);
    }
}
}
