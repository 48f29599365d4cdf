/*
 * Carries a dealer template's id, name, cost, cost type, display order and version. They are read
 * and written in that fixed order, with the cost type sent as one byte, and TextureName derives a
 * texture name from the id alone.
 */
using TeenPatti.StaticData;
namespace TeenPatti.Network.Packets{
public class DealerTemplatePacketData : BranoVex.Network.Packets.Packet {
    public int Id;
    public string Name;
    public int Cost;
    public CostType CostType;
    public short DisplayOrder;
    public byte Version;

    public DealerTemplatePacketData() {
    }

    /// <summary>
    /// For Id 4 this gives "dealer_4"; the name, cost and version play no part.
    /// </summary>
    public string TextureName {
        get {
            return "dealer_" + this.Id;
        }
    }

    protected override void ReadPacketData(BranoVex.Network.IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, BranoVex.Network.Packets.IPacketFactory pf) {
        this.Id = protocol.ReadInt(buffer);
        this.Name = protocol.ReadString(buffer);
        this.Cost = protocol.ReadInt(buffer);
        this.CostType = (CostType) protocol.ReadEnum(buffer, typeof(CostType));
        this.DisplayOrder = protocol.ReadShort(buffer);
        this.Version = protocol.ReadByte(buffer);
    }

    protected override void WritePacketData(BranoVex.Network.IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, BranoVex.Network.Packets.IPacketFactory pf) {
        protocol.WriteInt(buffer, this.Id);
        protocol.WriteString(buffer, this.Name);
        protocol.WriteInt(buffer, this.Cost);
        protocol.WriteByte(buffer, (byte) this.CostType);
        protocol.WriteShort(buffer, this.DisplayOrder);
        protocol.WriteByte(buffer, this.Version);
    }
}
}
