/*
 * Three packet types nest inside each other: SM_DISPLAY_POPUPS holds GenericPopupInfo popups, each
 * popup holds an image string and GenericPopupButton entries, and each button holds layout floats,
 * text, two int colors and a nested ClientActionLinkInfo link. Every nested packet sits inside a
 * short length prefix. The reader records the cursor after that prefix, lets the factory build the
 * packet, then forces the cursor to the end of the frame. Writers emit the same fields in the same
 * order as the readers, so any change to one side must be made on the other.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;
using UnityEngine;

namespace TeenPatti.Network.Packets {
	public class GenericPopupButton: Packet {
		public float width;
		public float height;
		public float offsetX;
		public float offsetY;
		public string text;
		public int textColor;
		public int backgroundColor;
		public ClientActionLinkInfo link;

		public GenericPopupButton() {
		}

		protected override void ReadPacketData( IProtocol protocol, ByteBuffer buffer, IPacketFactory pf ) {
			width = protocol.ReadFloat( buffer );
			height = protocol.ReadFloat( buffer );
			offsetX = protocol.ReadFloat( buffer );
			offsetY = protocol.ReadFloat( buffer );
			text = protocol.ReadString( buffer );
			textColor = protocol.ReadInt( buffer );
			backgroundColor = protocol.ReadInt( buffer );
			// After CreatePacket the cursor is set to position + packetLength, so the next field
			// is found correctly whatever number of bytes the link's reader consumed. For example,
			// position 40 and prefix 12 move the cursor to 52.
			var packetLength = protocol.ReadShort( buffer );
			var position = buffer.Position;
			// If the factory builds a packet of any other type, this cast throws
			// InvalidCastException.
			link = (ClientActionLinkInfo)pf.CreatePacket( buffer, null );
			buffer.position( position + packetLength );
		}

		protected override void WritePacketData( IProtocol protocol, ByteBuffer buffer, IPacketFactory pf ) {
			protocol.WriteFloat( buffer, width );
			protocol.WriteFloat( buffer, height );
			protocol.WriteFloat( buffer, offsetX );
			protocol.WriteFloat( buffer, offsetY );
			protocol.WriteString( buffer, text );
			protocol.WriteInt( buffer, textColor );
			protocol.WriteInt( buffer, backgroundColor );
			// The short goes where the reader expects the link's length prefix. The link's body
			// follows, after its id has been set from the same factory that CreatePacket uses when
			// reading.
			protocol.WriteShort( buffer, 0 ); 
			link.SetPacketId( pf.GetPacketId( link ) );
			link.WritePacketBody( protocol, buffer, pf );
		}
	}
	public class GenericPopupInfo: Packet {
		public string image;
		public GenericPopupButton[] buttons;

		public GenericPopupInfo() {
		}

		protected override void ReadPacketData( IProtocol protocol, ByteBuffer buffer, IPacketFactory pf ) {
			image = protocol.ReadString( buffer );
			// The button count is read straight from the buffer as a short. A count of zero gives
			// an empty array and skips the loop.
			buttons = new GenericPopupButton[buffer.getShort()];
			for ( int i = 0; i < buttons.Length; i++ ) {
				var packetLength = protocol.ReadShort( buffer );
				var position = buffer.Position;
				buttons[i] = (GenericPopupButton)pf.CreatePacket( buffer, null );
				buffer.position( position + packetLength );
			}
		}

		protected override void WritePacketData( IProtocol protocol, ByteBuffer buffer, IPacketFactory pf ) {
			protocol.WriteString( buffer, image );
			// The count written here is read back by getShort, so it must fit a short.
			protocol.WriteShort( buffer, buttons.Length );
			for ( int i = 0; i < buttons.Length; i++ ) {
				protocol.WriteShort( buffer, 0 ); 
				buttons[i].SetPacketId( pf.GetPacketId( buttons[i] ) );
				buttons[i].WritePacketBody( protocol, buffer, pf );
			}
		}
	}
	public class SM_DISPLAY_POPUPS: Packet {
		public GenericPopupInfo[] popups;

		public SM_DISPLAY_POPUPS() {
		}

		protected override void ReadPacketData( IProtocol protocol, ByteBuffer buffer, IPacketFactory pf ) {
			// Each popup frame is skipped to its end before the next length prefix is read.
			popups = new GenericPopupInfo[buffer.getShort()];
			for ( int i = 0; i < popups.Length; i++ ) {
				var packetLength = protocol.ReadShort( buffer );
				var position = buffer.Position;
				popups[i] = (GenericPopupInfo)pf.CreatePacket( buffer, null );
				buffer.position( position + packetLength );
			}
		}

		protected override void WritePacketData( IProtocol protocol, ByteBuffer buffer, IPacketFactory pf ) {
			protocol.WriteShort( buffer, popups.Length );
			for ( int i = 0; i < popups.Length; i++ ) {
				protocol.WriteShort( buffer, 0 ); 
				popups[i].SetPacketId( pf.GetPacketId( popups[i] ) );
				popups[i].WritePacketBody( protocol, buffer, pf );
			}
		}
	}
}
