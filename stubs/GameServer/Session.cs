// The stand-in game server (not the real one): one connected client. Frames are what the game's
// ConnectionImpl and APacketReceivedService use: int16 total length (counting itself), then the
// packet id and body written by the project's own packet classes.
using System;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace GameServer
{
	public class Session
	{
		/// <summary>The player this client logged in as; null before CM_DEVICE_AUTH.</summary>
		public Player Player;
		/// <summary>Whether the client's login asked to resume its game (a reconnect soon after a drop).</summary>
		public bool ResumingGame;
		/// <summary>The login's country code as sent.</summary>
		public short CountryCode;

		private readonly Server server;
		private readonly TcpClient client;
		private readonly NetworkStream stream;
		private readonly object sendLock = new object();
		private int closed;

		public Session(Server server, TcpClient client)
		{
			this.server = server;
			this.client = client;
			client.NoDelay = true;
			stream = client.GetStream();
		}

		public void Send(Packet packet)
		{
			ByteBuffer buffer = ByteBuffer.allocate(32768);
			server.Protocol.WriteShort(buffer, 0);
			packet.SetPacketId(server.Factory.GetPacketId(packet));
			packet.WritePacketBody(server.Protocol, buffer, server.Factory);
			int length = buffer.Position;
			buffer.position(0);
			server.Protocol.WriteShort(buffer, length);
			try
			{
				lock (sendLock)
				{
					stream.Write(buffer.array(), 0, length);
				}
				server.Log("[server] -> " + packet.GetType().Name);
			}
			catch (Exception)
			{
				Close();
			}
		}

		internal void StartReading()
		{
			new Thread(ReadLoop) { IsBackground = true, Name = "GameServer session" }.Start();
		}

		private void ReadLoop()
		{
			try
			{
				byte[] header = new byte[2];
				while (ReadFully(header))
				{
					int size = server.Protocol.ReadShort(Wrap(header));
					if (size < 2)
					{
						break;
					}
					byte[] body = new byte[size - 2];
					if (!ReadFully(body))
					{
						break;
					}
					Packet packet = server.Factory.CreatePacket(Wrap(body));
					if (packet != null)
					{
						server.Log("[server] <- " + packet.GetType().Name);
						server.Dispatch(this, packet);
					}
				}
			}
			catch (Exception e) when (e is IOException || e is ObjectDisposedException)
			{
			}
			Close();
		}

		private static ByteBuffer Wrap(byte[] bytes)
		{
			ByteBuffer buffer = ByteBuffer.allocate(bytes.Length);
			buffer.put(bytes);
			buffer.flip();
			return buffer;
		}

		private bool ReadFully(byte[] bytes)
		{
			int read = 0;
			while (read < bytes.Length)
			{
				int n = stream.Read(bytes, read, bytes.Length - read);
				if (n <= 0)
				{
					return false;
				}
				read += n;
			}
			return true;
		}

		public void Close()
		{
			if (Interlocked.Exchange(ref closed, 1) == 0)
			{
				client.Close();
				server.Closed(this);
			}
		}
	}
}
