/*
 * Carries a finishing position byte, a reward type and a long reward value, in that fixed order on
 * both sides.
 */
using BranoVex.Network.Buffer;
using TeenPatti.StaticData;
using BranoVex.Network.Packets;

namespace TeenPatti.Network.Packets {

    public class SM_SNG_RESULT : Packet {
        public byte position;
        public CostType rewardType;
        public long rewardValue;

        public SM_SNG_RESULT () {}

        protected override void ReadPacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            position = protocol.ReadByte (buffer);
            rewardType = (CostType)protocol.ReadEnum (buffer, typeof(CostType));
            rewardValue = protocol.ReadLong (buffer);
        }

        protected override void WritePacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            protocol.WriteByte (buffer, position);
            // The enum is written as one byte and read back through ReadEnum, so CostType values
            // must fit in a byte.
            protocol.WriteByte (buffer, (byte)rewardType);
            protocol.WriteLong (buffer, rewardValue);
        }


    }
}
