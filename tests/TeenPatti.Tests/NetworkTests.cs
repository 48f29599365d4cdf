/*
 * Checks the `ByteBuffer` rules for position, limit and mark, then slicing, compaction, big-endian
 * encoding and its bounds. It also covers `DefaultProtocol`'s encodings of strings, enums and
 * packet ids. Two packets are then written and read back through `TeenPattiPacketFactory`.
 * `RoundTrip` frames each packet the way nested packets are framed, and `AssertFieldsEqual`
 * compares the result field by field, recursing through packets and lists.
 */
using System.Collections;
using System.Reflection;
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Buffer.Exceptions;
using BranoVex.Network.Exceptions;
using BranoVex.Network.Packets;
using TeenPatt.Cards;
using TeenPatti.Game;
using TeenPatti.Network;
using TeenPatti.Network.Packets;
using TeenPatti.Table;
using Xunit;

namespace TeenPatti.Tests
{
    public class NetworkTests
    {
        [Fact]
        public void ByteBufferPositionLimitAndMark()
        {
            ByteBuffer buf = ByteBuffer.allocate(8);
            buf.putShort(7).putShort(9);
            buf.flip();
            // Two shorts filled four bytes, so flipping sets the limit to 4 and the position back
            // to 0.
            Assert.Equal((0, 4, 8), (buf.Position, buf.Limit, buf.Capacity));
            // A position of 5 is past the limit of 4 and is refused.
            Assert.Throws<IllegalArgumentException>(() => buf.position(5));
            // Nothing has been marked yet, so there is nothing to reset to.
            Assert.Throws<InvalidMarkException>(() => buf.reset());

            buf.position(2).mark();
            // Reading from the mark at 2 gets the second short.
            Assert.Equal(9, buf.getShort());
            buf.reset();
            Assert.Equal(2, buf.Position);
            buf.position(1); // a mark beyond the position is dropped
            Assert.Throws<InvalidMarkException>(() => buf.reset());
            // Lowering the limit below the position pulls the position down to the new limit.
            buf.limit(0);
            Assert.Equal(0, buf.Position);
            Assert.False(buf.hasRemaining());
        }

        [Fact]
        public void ByteBufferSliceAndCompactForReading()
        {
            ByteBuffer buf = ByteBuffer.allocate(8);
            buf.put(new byte[] { 1, 2, 3, 4, 5 }).flip();
            buf.position(2);
            // The slice starts at the parent's position of 2. Its capacity is the 3 bytes left to
            // read there, and its limit is then cut to 2.
            ByteBuffer slice = (ByteBuffer)buf.slice().limit(2);
            Assert.Equal((0, 2, 3), (slice.Position, slice.Limit, slice.Capacity));
            slice.put(9);
            Assert.Same(buf.array(), slice.array());
            // The slice shares the parent's array, so the 9 written at slice index 0 lands at
            // parent index 2. The parent reads it there and moves to position 3.
            Assert.Equal(9, buf.get());

            // Unread bytes 4, 5 go to index 0 and stay readable; new data is appended at Limit.
            buf.compactForReading();
            Assert.Equal((0, 2), (buf.Position, buf.Limit));
            // New data goes into the array past the limit, and the limit is then widened to take
            // it in.
            buf.array()[buf.Limit] = 6;
            buf.limit(buf.Limit + 1);
            Assert.Equal(new byte[] { 4, 5, 6 }, new[] { buf.get(), buf.get(), buf.get() });
        }

        [Fact]
        public void ByteBufferBigEndianAndBounds()
        {
            ByteBuffer buf = ByteBuffer.allocate(16);
            // 2 + 4 + 2 + 8 = 16 bytes fill the buffer exactly, each value most significant byte
            // first.
            buf.putShort(0x0102).putInt(0x03040506).putChar('\u0708').putLong(0x090A0B0C0D0E0F10L);
            Assert.Equal(new byte[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16 }, buf.array());
            Assert.Throws<BufferOverflowException>(() => buf.put(0));
            buf.flip();
            Assert.Equal(((short)0x0102, 0x03040506, '\u0708', 0x090A0B0C0D0E0F10L), (buf.getShort(), buf.getInt(), buf.getChar(), buf.getLong()));
            Assert.Throws<BufferUnderflowException>(() => buf.get());
            buf.position(14);
            // Only two bytes remain for a four-byte int. The failed read leaves the position at
            // 14.
            Assert.Throws<BufferUnderflowException>(() => buf.getInt());
            Assert.Equal(14, buf.Position);
        }

        [Fact]
        public void DefaultProtocolStringsEnumsAndIds()
        {
            DefaultProtocol protocol = new DefaultProtocol(DefaultProtocol.PacketIdType.BYTE);
            ByteBuffer buf = ByteBuffer.allocate(64);
            // A null string is written so that it reads back as empty.
            protocol.WriteString(buf, null);
            protocol.WriteString(buf, "");
            string text = "तीन पत्ती ♠";
            protocol.WriteString(buf, text);
            protocol.WriteByte(buf, 4);
            protocol.WritePacketId(buf, 200);
            buf.flip();
            // Each string takes a 2-byte length plus 2 bytes per character, the enum takes one
            // byte, and then comes the packet id.
            Assert.Equal(2 + 2 + 2 + 2 * text.Length + 1 + protocol.GetPacketIdLenght(), buf.Limit);
            Assert.Equal("", protocol.ReadString(buf));
            Assert.Equal("", protocol.ReadString(buf));
            Assert.Equal(text, protocol.ReadString(buf));
            Assert.Equal(TeenPattiGameType.ROYAL_TEENPATTI, protocol.ReadEnum(buf, typeof(TeenPattiGameType)));
            Assert.Equal(200, protocol.ReadPacketId(buf));

            DefaultProtocol shortIds = new DefaultProtocol(DefaultProtocol.PacketIdType.SHORT);
            buf.clear();
            shortIds.WritePacketId(buf, 211);
            // Short packet ids are written big-endian, as two bytes.
            Assert.Equal(new byte[] { 0, 211 }, buf.array()[..2]);
        }

        [Fact]
        public void TableInfoWithSeatsRoundTrip()
        {
            Card ace = new Card { suit = CardSuit.SPADES, rank = CardRank.ACE };
            // Builds one seat whose fields all differ from their defaults, with values that depend
            // on the index.
            TableSeatPacketData Seat(byte index, string name) => new TableSeatPacketData {
                seatIndex = index, displayName = name, facebookUserId = 77 + index, previousGameWinner = index == 1,
                playerInfo = new PlayerInfoPacketData { uniqueId = 1000 + index, userName = name, avatarId = 3, chips = 50000, online = true, exp = 12 },
                playerStats = new PublicPlayerStats { gamesPlayed = 9, biggestPotWon = 4000, potsWon = 2, registrationDate = 1700000000000L,
                    biggestHand = new TeenpattiHand { cards = new[] { ace, ace, ace }, handType = TeenpattiHandType.TRIO } },
                gift = new GiftPacketData { giftId = 5, durationLeft = 60 } };
            SM_TABLE_INFO sent = new SM_TABLE_INFO {
                id = 42, name = "Table 7", seats = new[] { Seat(0, "Asha"), Seat(1, "Ravi") }, tableState = TableState.WAITING_FOR_PLAYERS,
                config = new TeenpattiGameConfig { boot = 100, minBet = 100, actionTime = 15000, maxBet = 12800, potLimit = 102400, isLimited = true },
                dealer = new DealerPacketData { dealerId = 2, dealingForSeconds = 30 },
                themeId = 3, gameType = TeenPattiGameType.MUFLIS, sngTemplateId = -1 };

            AssertFieldsEqual(sent, RoundTrip(sent));
        }

        [Fact]
        public void DeviceAuthRoundTrip()
        {
            CM_DEVICE_AUTH sent = new CM_DEVICE_AUTH {
                deviceType = DeviceType.IOS, deviceId = "device-1", resumingGame = true, adKey = "ad", clientVersion = 1400,
                localTime = 1700000000123L, countryCode = 99, pushNotificationKey = "push", clientCommonVersion = 7, source = ClientSource.GOOGLE_PLAY };

            AssertFieldsEqual(sent, RoundTrip(sent));
        }

        /// <summary>
        /// Writes the packet as a nested one (int16 length slot, id, body) and reads it back through
        /// the factory as the nested readers do.
        /// </summary>
        private static Packet RoundTrip(Packet sent)
        {
            DefaultProtocol protocol = new DefaultProtocol(DefaultProtocol.PacketIdType.SHORT);
            TeenPattiPacketFactory pf = new TeenPattiPacketFactory();
            pf.SetProtocol(protocol);
            pf.Initialize();

            ByteBuffer buf = ByteBuffer.allocate(32768);
            // A zero length slot is written first. The check below expects the writer to fill it
            // with the body's length.
            protocol.WriteShort(buf, 0);
            sent.SetPacketId(pf.GetPacketId(sent));
            sent.WritePacketBody(protocol, buf, pf);
            buf.flip();
            // The length in the slot must count every byte after the slot.
            Assert.Equal(buf.Limit - 2, protocol.ReadShort(buf));

            // The slice starts right after the length slot, as a nested reader would see the
            // packet.
            ByteBuffer body = buf.slice();
            Packet received = pf.CreatePacket(body);
            // The reader must use up the whole body and leave no bytes unread.
            Assert.False(body.hasRemaining());
            return received;
        }

        private static void AssertFieldsEqual(object expected, object actual)
        {
            // Packets and lists (arrays included) are compared by type and then member by member,
            // recursing. Any other value falls back to `Assert.Equal`.
            if (expected is Packet || expected is IList)
            {
                Assert.Equal(expected.GetType(), actual.GetType());
                if (expected is IList list)
                {
                    Assert.Equal(list.Count, ((IList)actual).Count);
                    for (int i = 0; i < list.Count; i++) AssertFieldsEqual(list[i], ((IList)actual)[i]);
                }
                else foreach (FieldInfo f in expected.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                    AssertFieldsEqual(f.GetValue(expected), f.GetValue(actual));
            }
            else Assert.Equal(expected, actual);
        }
    }
}
