/*
 * Describes a whole table: an id, a name, a counted list of length-prefixed seats, and a state
 * byte. These are followed by a long, a nested config, a nested dealer, a bool, a theme int, a
 * game type byte and an int template id. The reader mirrors the writer step for step and realigns
 * after each nested packet using its prefix. The removed_ fields are still read and written, so
 * they take up bytes in the body and must stay on both sides together.
 */
namespace TeenPatti.Network.Packets
{
	using IProtocol = BranoVex.Network.IProtocol;
	using ByteBuffer = BranoVex.Network.Buffer.ByteBuffer;
	using IPacketFactory = BranoVex.Network.Packets.IPacketFactory;
	using Packet = BranoVex.Network.Packets.Packet;
	using TableState = TeenPatti.Table.TableState;
	using TeenPattiGameType = TeenPatti.Game.TeenPattiGameType;

	public class SM_TABLE_INFO : Packet
	{
		public long id;

		public string name;

		public TableSeatPacketData[] seats;

		public TableState tableState;

		public long removed_gameStartTiemMs;

		public TeenpattiGameConfig config;

		public DealerPacketData dealer;

		public bool removed_fairDealTable;

		public int themeId;

		public TeenPattiGameType gameType;

		public int sngTemplateId;

		public SM_TABLE_INFO()
		{
		}

		protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			this.id = protocol.ReadLong(buffer);
			this.name = protocol.ReadString(buffer);
			// A zero seat count gives an empty array, and the table state then follows the count
			// directly.
			this.seats = new TableSeatPacketData[buffer.getShort()];
			for (int i = 0; i < this.seats.Length; i++)
			{
				int seatLength = protocol.ReadShort(buffer);
				int seatStart = buffer.Position;
				this.seats[i] = (TableSeatPacketData) pf.CreatePacket(buffer, null);
				// For example, with seatStart 30 and seatLength 14, the next seat's prefix is read
				// at position 44.
				buffer.position(seatStart + seatLength);
			}
			this.tableState = (TableState) protocol.ReadEnum(buffer, typeof(TableState));
			this.removed_gameStartTiemMs = protocol.ReadLong(buffer);
			int configLength = protocol.ReadShort(buffer);
			int configStart = buffer.Position;
			this.config = (TeenpattiGameConfig) pf.CreatePacket(buffer, null);
			buffer.position(configStart + configLength);
			int dealerLength = protocol.ReadShort(buffer);
			int dealerStart = buffer.Position;
			this.dealer = (DealerPacketData) pf.CreatePacket(buffer, null);
			// After the dealer block there is no further realignment, so the remaining fields must
			// match one for one between reader and writer.
			buffer.position(dealerStart + dealerLength);
			this.removed_fairDealTable = protocol.ReadBool(buffer);
			this.themeId = protocol.ReadInt(buffer);
			this.gameType = (TeenPattiGameType) protocol.ReadEnum(buffer, typeof(TeenPattiGameType));
			this.sngTemplateId = protocol.ReadInt(buffer);
		}

		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteLong(buffer, this.id);
			protocol.WriteString(buffer, this.name);
			protocol.WriteShort(buffer, this.seats.Length);
			for (int i = 0; i < this.seats.Length; i++)
			{
				protocol.WriteShort(buffer, 0);
				this.seats[i].SetPacketId(pf.GetPacketId(this.seats[i]));
				this.seats[i].WritePacketBody(protocol, buffer, pf);
			}
			// This cast and the one for gameType each send a single byte, which limits both values
			// to 0 through 255.
			protocol.WriteByte(buffer, (byte) this.tableState);
			protocol.WriteLong(buffer, this.removed_gameStartTiemMs);
			protocol.WriteShort(buffer, 0);
			this.config.SetPacketId(pf.GetPacketId(this.config));
			this.config.WritePacketBody(protocol, buffer, pf);
			protocol.WriteShort(buffer, 0);
			this.dealer.SetPacketId(pf.GetPacketId(this.dealer));
			this.dealer.WritePacketBody(protocol, buffer, pf);
			protocol.WriteBool(buffer, this.removed_fairDealTable);
			protocol.WriteInt(buffer, this.themeId);
			protocol.WriteByte(buffer, (byte) this.gameType);
			protocol.WriteInt(buffer, this.sngTemplateId);
		}
	}
}
