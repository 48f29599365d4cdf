/*
 * Carries the level table: a MaxLevel int, then a short count of LevelTemplatePacketData records,
 * each behind a short length. Read and write both put MaxLevel first; the records follow with the
 * same length framing as the other template lists.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace TeenPatti.Network.Packets {
	public class SM_LEVEL_TEMPLATES : Packet {
		public int MaxLevel;

		public LevelTemplatePacketData[] Levels;

		protected override void ReadPacketData(BranoVex.Network.IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, BranoVex.Network.Packets.IPacketFactory pf) {

			// MaxLevel must be read before the count, since the writer emits it first.
			MaxLevel = protocol.ReadInt(buffer);

			Levels = new LevelTemplatePacketData[buffer.getShort()];
			for(int i=0; i<Levels.Length; i++) {
				int recordLength = protocol.ReadShort( buffer );
				int bookmarkPosition = buffer.Position;
				Levels[i] = (LevelTemplatePacketData) pf.CreatePacket( buffer, null );
				// The jump to bookmark plus length keeps records aligned: a record at position 50
				// with length 18 is followed at 68.
				buffer.position( bookmarkPosition + recordLength );
			}
		}

		protected override void WritePacketData(BranoVex.Network.IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, BranoVex.Network.Packets.IPacketFactory pf) {

			protocol.WriteInt(buffer, MaxLevel);

			protocol.WriteShort(buffer, Levels.Length);
			for(int i=0; i<Levels.Length; i++) {
				// Length slot; WritePacketBody fills it with the nested size.
				protocol.WriteShort(buffer, 0);
				Levels[i].SetPacketId(pf.GetPacketId(Levels[i]));
				Levels[i].WritePacketBody(protocol, buffer, pf);
			}
		}
	}
}
