/*
 * Packet describing one friend that also serves as IFriendInfo, exposing its raw fields through
 * UniqueId, Name, FacebookId and Online. Its body holds the two ids, the user name and the online
 * flag, then a length-prefixed nested FriendDataStats packet, then the friend's level.
 */
using TeenPatti.Friends;
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;
namespace TeenPatti.Network.Packets{
public class FriendData : Packet, IFriendInfo {
	public long friendId;
	public long friendFacebookId;
	public string friendUserName;
	public bool online;
	public FriendDataStats friendDataStats;
	public int friendLevel;

    public long UniqueId { get { return friendId; } }
    public string Name { get { return friendUserName; } }
    public long FacebookId { get { return friendFacebookId; } }
    public bool Online { get { return online; } }

	protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
		this.friendId = protocol.ReadLong(buffer);
		this.friendFacebookId = protocol.ReadLong(buffer);
		this.friendUserName = protocol.ReadString(buffer);
		this.online = protocol.ReadBool(buffer);
        // Reading relies on this short length prefix rather than on how much the factory consumed.
        // After the nested packet, the buffer jumps to the saved position plus the size, so a size
        // of 20 read at position 30 makes friendLevel start at 50.
        int objectSize = (int)protocol.ReadShort(buffer);
        int prevPosition = buffer.Position;
		this.friendDataStats = (FriendDataStats) pf.CreatePacket(buffer, null);
        buffer.position(prevPosition + objectSize);
        this.friendLevel = protocol.ReadInt(buffer);
	}

	protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
		protocol.WriteLong(buffer, this.friendId);
		protocol.WriteLong(buffer, this.friendFacebookId);
		protocol.WriteString(buffer, this.friendUserName);
		protocol.WriteBool(buffer, this.online);
        // Length slot; WritePacketBody fills it with the nested size.
        protocol.WriteShort(buffer, 0);
        // The nested packet gets its id from the factory before its body is written.
        this.friendDataStats.SetPacketId(pf.GetPacketId(this.friendDataStats));
        this.friendDataStats.WritePacketBody(protocol, buffer, pf);
		protocol.WriteInt(buffer, this.friendLevel);
	}
}

}
