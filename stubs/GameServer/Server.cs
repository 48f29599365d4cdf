// The stand-in game server (not the real one: no accounts, no persistence). It accepts game
// clients on 127.0.0.1 and hands each request to the handler for its packet type. Handlers live in
// one file per area (Login.cs, ...): methods of this partial class marked [Request] whose second
// parameter is the request's packet type; they are found by type, so a new area file needs no
// line elsewhere. Handlers run one at a time (under Sync), whatever session they came from.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using BranoVex.Network;
using BranoVex.Network.Packets;
using TeenPatti.Network;

namespace GameServer
{
	[AttributeUsage(AttributeTargets.Method)]
	public class RequestAttribute : Attribute
	{
	}

	public partial class Server
	{
		public readonly DefaultProtocol Protocol = new DefaultProtocol(DefaultProtocol.PacketIdType.SHORT);
		public readonly TeenPattiPacketFactory Factory = new TeenPattiPacketFactory();
		public readonly Players Players = new Players();
		public readonly object Sync = new object();
		public Action<string> Log = Console.WriteLine;
		public int Port { get; private set; }

		private readonly Dictionary<Type, MethodInfo> handlers = new Dictionary<Type, MethodInfo>();
		private readonly List<Session> sessions = new List<Session>();
		private TcpListener listener;

		public Server()
		{
			Factory.SetProtocol(Protocol);
			Factory.Initialize();
			foreach (MethodInfo method in typeof(Server).GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				if (method.IsDefined(typeof(RequestAttribute), false))
				{
					handlers[method.GetParameters()[1].ParameterType] = method;
				}
			}
		}

		/// <summary>Listens on 127.0.0.1:port; port 0 picks a free port, then read Port.</summary>
		public void Start(int port)
		{
			listener = new TcpListener(IPAddress.Loopback, port);
			listener.Start();
			Port = ((IPEndPoint)listener.LocalEndpoint).Port;
			new Thread(AcceptLoop) { IsBackground = true, Name = "GameServer accept" }.Start();
		}

		public void Stop()
		{
			listener.Stop();
			Session[] open;
			lock (Sync)
			{
				open = sessions.ToArray();
			}
			foreach (Session session in open)
			{
				session.Close();
			}
		}

		private void AcceptLoop()
		{
			while (true)
			{
				TcpClient client;
				try
				{
					client = listener.AcceptTcpClient();
				}
				catch (Exception)
				{
					return;
				}
				Session session = new Session(this, client);
				Log("[server] client connected from " + client.Client.RemoteEndPoint);
				lock (Sync)
				{
					sessions.Add(session);
					OnAccepted(session);
				}
				session.StartReading();
			}
		}

		internal void Dispatch(Session session, Packet packet)
		{
			lock (Sync)
			{
				MethodInfo handler;
				if (!handlers.TryGetValue(packet.GetType(), out handler))
				{
					Log("[server] no handler for " + packet.GetType().Name);
					return;
				}
				try
				{
					handler.Invoke(this, new object[] { session, packet });
				}
				catch (TargetInvocationException e)
				{
					Log("[server] " + handler.Name + " failed: " + e.InnerException);
				}
			}
		}

		internal void Closed(Session session)
		{
			lock (Sync)
			{
				sessions.Remove(session);
				OnClosed(session);
			}
			Log("[server] client disconnected");
		}

		/// <summary>A table area (Table.cs) lets the client's seat go here.</summary>
		partial void OnClosed(Session session);
	}
}
