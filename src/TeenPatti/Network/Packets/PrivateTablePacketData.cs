/*
 * Serializes six table settings in a fixed order: three ints, two longs, then one int.
 */
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace TeenPatti.Network.Packets {
    public class PrivateTablePacketData : Packet {
        public int Id;
        public int Boot;
        public int MinBet;
        /// <summary>
        /// Declared long, unlike MinBet, so it is sent with WriteLong.
        /// </summary>
        public long MaxBet;
        public long PotLimit;
        public int BlindRounds;

        public PrivateTablePacketData () {}

        /// <summary>
        /// Order and width must match WritePacketData exactly: MaxBet and PotLimit are longs while
        /// the rest are ints, so swapping a ReadInt for a ReadLong would shift every later field.
        /// </summary>
        protected override void ReadPacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            Id = protocol.ReadInt (buffer);
            Boot = protocol.ReadInt (buffer);
            MinBet = protocol.ReadInt (buffer);
            MaxBet = protocol.ReadLong (buffer);
            PotLimit = protocol.ReadLong (buffer);
            BlindRounds = protocol.ReadInt (buffer);
        }

        protected override void WritePacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            protocol.WriteInt (buffer, Id);
            protocol.WriteInt (buffer, Boot);
            protocol.WriteInt (buffer, MinBet);
            protocol.WriteLong (buffer, MaxBet);
            protocol.WriteLong (buffer, PotLimit);
            protocol.WriteInt (buffer, BlindRounds);
        }
    }
}
