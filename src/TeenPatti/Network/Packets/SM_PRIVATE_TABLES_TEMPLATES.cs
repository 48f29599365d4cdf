/*
 * Decodes and encodes a list of private table templates. Each entry is a nested packet built by
 * the packet factory and preceded by a short length, so the reader can step over every entry by
 * that length.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace TeenPatti.Network.Packets
{
    /// <summary>
    /// Server to client. A list of the private table templates which the client should display.
    /// </summary>
    public class SM_PRIVATE_TABLES_TEMPLATES : Packet
    {
        public PrivateTablePacketData[] tables;

        public SM_PRIVATE_TABLES_TEMPLATES() : base()
        {
        }

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            var length = buffer.getShort();
            tables = new PrivateTablePacketData[length];
            for (int i = 0; i < tables.Length; i++)
            {
                var packetLength = protocol.ReadShort(buffer);
                var bufferPositionBefore = buffer.Position;

                tables[i] = (PrivateTablePacketData)pf.CreatePacket(buffer, null);

                // Moving to the recorded start plus packetLength keeps the next entry aligned. For
                // example, start 100 and length 20 put the next read at 120, even if the nested
                // read stopped at 117.
                buffer.position(bufferPositionBefore + packetLength);
            }
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteShort(buffer, tables.Length);
            for (int i = 0; i < tables.Length; i++)
            {
                // Length slot; WritePacketBody fills it with the nested size.
                protocol.WriteShort(buffer, 0);
                tables[i].SetPacketId(pf.GetPacketId(tables[i]));
                tables[i].WritePacketBody(protocol, buffer, pf);
            }
        }
    }

}
