/*
 * Describes one template as a flat record of fixed fields followed by a short-counted byte array,
 * and is carried nested inside SM_SNG_TEMPLATES and SM_SNG_WAITING.
 */
using BranoVex.Network.Buffer;
using TeenPatti.Game;
using TeenPatti.StaticData;
using BranoVex.Network.Packets;

namespace TeenPatti.Network.Packets {

    public class SngTemplatePD : Packet {
        public int id;
        public TeenPattiGameType gameType;
        public bool limitedTable;
        public CostType buyInType;
        public long buyInValue;
        public int fee;
        public byte playerCnt;
        public byte[] winnerRewards;

        public SngTemplatePD () {}

        protected override void ReadPacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            id = protocol.ReadInt (buffer);
            // gameType and buyInType are enums written as single bytes and read with ReadEnum, so
            // their values must fit in a byte.
            gameType = (TeenPattiGameType)protocol.ReadEnum (buffer, typeof(TeenPattiGameType));
            limitedTable = protocol.ReadBool (buffer);
            buyInType = (CostType)protocol.ReadEnum (buffer, typeof(CostType));
            buyInValue = protocol.ReadLong (buffer);
            fee = protocol.ReadInt (buffer);
            playerCnt = protocol.ReadByte (buffer);
            // The reward count is read straight from the buffer before sizing the array; each
            // reward is a single byte, so values stay within 0 to 255.
            winnerRewards = new byte[buffer.getShort ()];
            for (var i = 0; i < winnerRewards.Length; i++) {
                winnerRewards [i] = protocol.ReadByte (buffer);
            }
        }

        protected override void WritePacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            protocol.WriteInt (buffer, id);
            protocol.WriteByte (buffer, (byte)gameType);
            protocol.WriteBool (buffer, limitedTable);
            protocol.WriteByte (buffer, (byte)buyInType);
            protocol.WriteLong (buffer, buyInValue);
            protocol.WriteInt (buffer, fee);
            protocol.WriteByte (buffer, playerCnt);
            // playerCnt and winnerRewards are independent: nothing here ties the reward count to
            // the player count.
            protocol.WriteShort (buffer, winnerRewards.Length);
            for (var i = 0; i < winnerRewards.Length; i++) {
                protocol.WriteByte (buffer, winnerRewards [i]);
            }
        }


    }
}
