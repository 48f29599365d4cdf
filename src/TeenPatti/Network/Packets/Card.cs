/*
 * Encodes one card as two one-byte values, suit first and rank second. Both fields have the same
 * width, so a reader that swapped them would take the suit for the rank without raising any error.
 */
namespace TeenPatti.Network.Packets
{
	using IProtocol = BranoVex.Network.IProtocol;
	using ByteBuffer = BranoVex.Network.Buffer.ByteBuffer;
	using IPacketFactory = BranoVex.Network.Packets.IPacketFactory;
	using Packet = BranoVex.Network.Packets.Packet;
	using CardRank = TeenPatt.Cards.CardRank;
	using CardSuit = TeenPatt.Cards.CardSuit;

	public class Card : Packet
	{
		public CardSuit suit;

		public CardRank rank;

		public Card()
		{
		}

		protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			this.suit = (CardSuit) protocol.ReadEnum(buffer, typeof(CardSuit));
			this.rank = (CardRank) protocol.ReadEnum(buffer, typeof(CardRank));
		}

		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			// The byte casts limit both suit and rank values to the range 0 through 255.
			protocol.WriteByte(buffer, (byte) this.suit);
			protocol.WriteByte(buffer, (byte) this.rank);
		}
	}
}
