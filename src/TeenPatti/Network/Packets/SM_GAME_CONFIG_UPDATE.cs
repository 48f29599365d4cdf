/*
 * Wraps one TeenpattiGameConfig packet behind a short length prefix and nothing else. After the
 * factory builds the config, the cursor moves to the end of the declared length, so any trailing
 * config bytes this reader does not parse are skipped.
 */
namespace TeenPatti.Network.Packets
{
	using IProtocol = BranoVex.Network.IProtocol;
	using ByteBuffer = BranoVex.Network.Buffer.ByteBuffer;
	using IPacketFactory = BranoVex.Network.Packets.IPacketFactory;
	using Packet = BranoVex.Network.Packets.Packet;

	public class SM_GAME_CONFIG_UPDATE : Packet
	{
		public TeenpattiGameConfig config;

		public SM_GAME_CONFIG_UPDATE()
		{
		}

		protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			int length = protocol.ReadShort(buffer);
			int start = buffer.Position;
			this.config = (TeenpattiGameConfig) pf.CreatePacket(buffer, null);
			buffer.position(start + length);
		}

		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteShort(buffer, 0);
			this.config.SetPacketId(pf.GetPacketId(this.config));
			this.config.WritePacketBody(protocol, buffer, pf);
		}
	}
}
