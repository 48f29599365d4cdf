/*
 * Carries one avatar's data: id, gender, nickname, required level, cost and cost type, whether it
 * was purchased, display order and version. ReadPacketData and WritePacketData walk the fields in
 * the same order, and that order is the wire layout. A field moved or added on one side must
 * therefore be moved or added on the other. Enums are read through ReadEnum and written as a
 * single byte cast from the enum.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;
using TeenPatti.Player;
using TeenPatti.StaticData;
namespace TeenPatti.Network.Packets{
public class AvatarPacketData : Packet {
    public int id;
    public Gender gender;
    public string nickName;
    public int requiredLevel;
    public int cost;
    public CostType costType;
    public bool purchased;
    public short displayOrder;
    public byte version;

    public AvatarPacketData() {
    }

    protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
        id = protocol.ReadInt(buffer);
        gender = (Gender) protocol.ReadEnum(buffer, typeof(Gender));
        nickName = protocol.ReadString(buffer);
        requiredLevel = protocol.ReadInt(buffer);
        cost = protocol.ReadInt(buffer);
        costType = (CostType) protocol.ReadEnum(buffer, typeof(CostType));
        purchased = protocol.ReadBool(buffer);
        displayOrder = protocol.ReadShort(buffer);
        version = protocol.ReadByte(buffer);
    }

    protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
        protocol.WriteInt(buffer, id);
        protocol.WriteByte(buffer, (byte) gender);
        protocol.WriteString(buffer, nickName);
        protocol.WriteInt(buffer, requiredLevel);
        protocol.WriteInt(buffer, cost);
        protocol.WriteByte(buffer, (byte) costType);
        protocol.WriteBool(buffer, purchased);
        protocol.WriteShort(buffer, displayOrder);
        protocol.WriteByte(buffer, version);
    }
}
}
