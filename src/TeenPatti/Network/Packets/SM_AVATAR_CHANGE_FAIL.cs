/*
 * Packet whose body is one AvatarChangeFailReason value, read with ReadEnum and written back as a
 * single byte cast from the enum.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;
using TeenPatti.Avatar;
namespace TeenPatti.Network.Packets{
public class SM_AVATAR_CHANGE_FAIL : Packet {
    public AvatarChangeFailReason reason;

    public SM_AVATAR_CHANGE_FAIL() {
    }

    protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
        reason = (AvatarChangeFailReason) protocol.ReadEnum(buffer, typeof(AvatarChangeFailReason));
    }

    protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
        protocol.WriteByte(buffer, (byte) reason);
    }
}
}
