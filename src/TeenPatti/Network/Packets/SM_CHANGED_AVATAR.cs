/*
 * Packet pairing a player id with an avatar id. Its body is a long followed by an int, and both
 * reading and writing use that same order.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;
namespace TeenPatti.Network.Packets{
public class SM_CHANGED_AVATAR : Packet {
    public long playerId;
    public int avatarId;

    public SM_CHANGED_AVATAR() {
    }

    protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
        playerId = protocol.ReadLong(buffer);
        avatarId = protocol.ReadInt(buffer);
    }

    protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
        protocol.WriteLong(buffer, playerId);
        protocol.WriteInt(buffer, avatarId);
    }
}
}
