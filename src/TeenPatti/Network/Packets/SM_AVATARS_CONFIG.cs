/*
 * Carries a list of AvatarPacketData records, each framed by a short length so the reader can step
 * over it however much the nested packet consumes.
 */
namespace TeenPatti.Network.Packets {
	public class SM_AVATARS_CONFIG : BranoVex.Network.Packets.Packet {
		public AvatarPacketData[] avatars;

		protected override void ReadPacketData(BranoVex.Network.IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, BranoVex.Network.Packets.IPacketFactory pf) {
			// A short count comes first; each record then starts with its length, and the factory
			// builds the nested packet from the bytes after it.
			avatars = new AvatarPacketData[buffer.getShort()];
			for(int i=0; i<avatars.Length; i++) {
				int recordLength = protocol.ReadShort( buffer );
				int bookmarkPosition = buffer.Position;
				avatars[i] = (AvatarPacketData) pf.CreatePacket( buffer, null );
				// Jumping to bookmark plus length realigns the buffer: a record at position 100
				// with length 24 means the next one starts at 124.
				buffer.position( bookmarkPosition + recordLength );
			}
		}

		protected override void WritePacketData(BranoVex.Network.IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, BranoVex.Network.Packets.IPacketFactory pf) {
			protocol.WriteShort(buffer, avatars.Length);
			for(int i=0; i<avatars.Length; i++) {
				// Length slot; WritePacketBody fills it with the nested size.
				protocol.WriteShort(buffer, 0);
				avatars[i].SetPacketId(pf.GetPacketId(avatars[i]));
				avatars[i].WritePacketBody(protocol, buffer, pf);
			}
		}
	}
}
