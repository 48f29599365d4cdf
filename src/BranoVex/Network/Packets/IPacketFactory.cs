/*
 * Builds a Packet from received buffer bytes, optionally with a crypt context, and maps packets to
 * ids.
 */
using BranoVex.Network.Buffer;
using BranoVex.Network.Crypto;

namespace BranoVex.Network.Packets
{
	public interface IPacketFactory
	{
		Packet CreatePacket(ByteBuffer readBuffer, CryptContext cryptContext=null);
		PacketId GetPacketId(Packet packet);
	}
}
