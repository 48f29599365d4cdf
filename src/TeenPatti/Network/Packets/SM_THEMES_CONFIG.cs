/*
 * Carries the theme list as an array of ThemePacketData records, each preceded by a short length.
 * The reader uses the length to move to the next theme; the writer emits a zero slot, assigns the
 * nested packet id, then writes the theme body.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace TeenPatti.Network.Packets {
	public class SM_THEMES_CONFIG : Packet {

		public ThemePacketData[] themes;

		protected override void ReadPacketData(BranoVex.Network.IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, BranoVex.Network.Packets.IPacketFactory pf) {
			// Array size comes from the leading short; a count of zero means no themes and no
			// loop.
			themes = new ThemePacketData[buffer.getShort()];
			for(int i=0; i<themes.Length; i++) {
				int recordLength = protocol.ReadShort( buffer );
				int bookmarkPosition = buffer.Position;
				themes[i] = (ThemePacketData) pf.CreatePacket( buffer, null );
				// Seeking by the declared length means a theme record that the nested read did not
				// fully consume is still stepped over in full.
				buffer.position( bookmarkPosition + recordLength );
			}
		}

		protected override void WritePacketData(BranoVex.Network.IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, BranoVex.Network.Packets.IPacketFactory pf) {
			protocol.WriteShort(buffer, themes.Length);
			for(int i=0; i<themes.Length; i++) {
				// Length slot; WritePacketBody fills it with the nested size.
				protocol.WriteShort(buffer, 0);
				themes[i].SetPacketId(pf.GetPacketId(themes[i]));
				themes[i].WritePacketBody(protocol, buffer, pf);
			}
		}
	}
}
