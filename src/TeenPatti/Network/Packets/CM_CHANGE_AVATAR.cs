/*
 * Packet whose body is one int, the avatar id; reading and writing mirror each other with that
 * single int.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;
namespace TeenPatti.Network.Packets{
public class CM_CHANGE_AVATAR : Packet {
    public int avatarId;

    public CM_CHANGE_AVATAR() {
    }

    protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
        this.avatarId = protocol.ReadInt(buffer);
    }

    protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
        protocol.WriteInt(buffer, this.avatarId);
    }
}
}
