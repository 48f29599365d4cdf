/*
 * A network packet carrying a hand's cards and hand type, which can also be enumerated as cards.
 * On read, a short count comes first; each card follows as a short length prefix and a card packet
 * built by the factory; the enum hand type comes last. Writing follows the same layout, with the
 * hand type written as one byte.
 */
using System.Collections.Generic;
using TeenPatti.Game;
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;
using System.Collections;
using System.Linq;
using TeenPatt.Cards;

namespace TeenPatti.Network.Packets
{
	public class TeenpattiHand: Packet, IEnumerable<Card>
	{

		#region variables

		public Card[] cards;

		public TeenpattiHandType handType;

		/// <summary>
		/// Built lazily on the first enumeration and never rebuilt, so a later change to cards is
		/// not seen by enumeration.
		/// </summary>
		private List<Card> cardList;
		#endregion
		#region public methods

		public bool IsVisible{
			get{ 
				return cards != null && cards.Length > 0;
			}
		}

		IEnumerator IEnumerable.GetEnumerator() { return this.GetEnumerator();}

		public IEnumerator<Card> GetEnumerator() {
			return GetCardList().GetEnumerator();
		}

		private List<Card> GetCardList() {
			return cardList ?? (cardList = cards == null ? new List<Card>() : cards.ToList());
		}

		public Card GetCard(int index){
			// Returns null when cards is null or the index is past the end.
			return cards == null || index >= cards.Length ? null : cards[index];
		}

		#endregion
		#region overridden methods
		protected override void ReadPacketData (BranoVex.Network.IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			cards = new Card[buffer.getShort()];
			for (int i = 0; i < cards.Length; i++) {
				int packetLength = protocol.ReadShort(buffer);
				int currPos = buffer.Position;
				cards [i] = (Card)pf.CreatePacket(buffer, null);
				// Seeking to the start position plus the declared length skips any bytes the card
				// reader left unread and keeps the next card aligned.
				buffer.position(currPos + packetLength);
			}
			handType = (TeenpattiHandType) protocol.ReadEnum(buffer, typeof(TeenpattiHandType));
		}



		protected override void WritePacketData (BranoVex.Network.IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteShort (buffer, cards.Length);
			for (int i = 0; i < cards.Length; i++) {
				//write DUMMY packet length
				protocol.WriteShort (buffer, 0);
				// Each card gets its factory packet id before its body is written.
				cards [i].SetPacketId(pf.GetPacketId(cards[i]));
				cards [i].WritePacketBody (protocol, buffer, pf);
			}
			protocol.WriteByte (buffer, (byte) handType);
		}



		#endregion
	}
}
