/*
 * Owns the single game-server connection and hands packets to it. Awake picks the server host by
 * build type, builds the connection, and hooks its connected event. SetupConnection and its lazy
 * Create helpers assemble one shared protocol, packet factory, packet received service and socket
 * provider, each cached in its field. It then attaches a ReconnectionController to the same
 * GameObject. Callers connect through ConnectToServer, which reports the outcome through a
 * callback a frame or more later, and send through SendPacket, which can add an artificial delay
 * in the editor.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using MilaDex.Toolbox.Network;

using Toolbox.Unity;

using BranoVex.Network;
using BranoVex.Network.Packets;

using TeenPatti.Network;

namespace Assets.Scripts.Network
{
	public class ConnectionManager : MonoBehaviour
	{
        /// <summary>
        /// Static access point assigned in Awake, so it stays null until an instance has woken.
        /// </summary>
        public static ConnectionManager instance;

        /// <summary>
        /// Inspector value used only in the editor; Awake replaces it in player builds, choosing
        /// between two hosts by whether the build is a debug build.
        /// </summary>
        public string ConnectionIp = "203.0.113.10";
        public int port = 6667;

        private Connection connection;

        private SocketProvider socketProvider;
        private IPacketFactory packetFactory;

        private DefaultPacketReceivedService packetReceivedService;

        private IProtocol protocol;

        private ReconnectionController reconnectionController;
		/// <summary>
		/// Seconds to hold each outgoing packet, for simulating latency; Awake forces it to 0
		/// outside the editor, so the delay only ever applies in editor play.
		/// </summary>
		public int EmultaeNetworkDelaySeconds=0;

        void Awake()
        {
			if(!Application.isEditor)
			{
				if(Debug.isDebugBuild)
					ConnectionIp = "203.0.113.10";
				else
					ConnectionIp = "play-server.example";
			}
			instance = this;
            SetupConnection();
			// The event's own argument is ignored; ConnectionCallback reads connection.Connected
			// once this flag is set.
			connection.OnConnectedEvent+=delegate(bool obj) {
				callbackCalled=true;
			};
			if(!Application.isEditor)
				EmultaeNetworkDelaySeconds=0;
			Debug.Log(" ---- Connection ip: "+ConnectionIp);
        }

		/// <summary>
		/// Shared by the OnConnectedEvent handler and ConnectionCallback, and reset after each use
		/// so the next connect waits for a fresh event.
		/// </summary>
		bool callbackCalled=false;
		/// <summary>
		/// Polls once per frame until the connected event has fired, then reports the connection's
		/// state at that moment.
		/// </summary>
		IEnumerator ConnectionCallback(Action<bool> connectionCallback){
			while(callbackCalled==false) yield return 0;
			callbackCalled=false;
			connectionCallback(connection.Connected);
		}

        public void ConnectToServer(Action<bool> connectionCallback)
        {
			// If Connect throws, the error is only logged and the coroutine still starts, so the
			// callback runs only when a later OnConnectedEvent fires.
			try{
	            connection.Connect(ConnectionIp, port);
			}
			catch(Exception e){
				Debug.Log("No internet connection couldn't get ip adddress"+e.Message);
			}
			StartCoroutine(ConnectionCallback(connectionCallback));
            
        }
		
	    public void SendPacket(Packet packet)
        {
			// With a delay set, each packet waits on its own coroutine before going out.
			if(EmultaeNetworkDelaySeconds==0)
				connection.SendPacket(packet);
			else
				StartCoroutine(SendDelayedPacket(packet));
        }
		IEnumerator SendDelayedPacket(Packet packet){
			yield return new WaitForSeconds(EmultaeNetworkDelaySeconds);
			connection.SendPacket(packet);
		}

        public void CloseConnection()
        {
            connection.Disconnect();
        }

        private void SetupConnection()
        {
		 	// Arguments run left to right and CreateSocketProvider already builds the packet
		 	// received service, packet factory and protocol, so the next line's field is set and
		 	// the later Create calls return the cached instances.
		 	connection = new ConnectionImpl(CreateSocketProvider(), CreateProtocol(), CreatePacketFactory());
            packetReceivedService.SetConnection(connection);
            packetReceivedService.Initialize();

            // The controller sits on this GameObject and shares this connection and packet
            // service.
            reconnectionController = gameObject.AddComponent<ReconnectionController>();
            reconnectionController.Initialize(connection, packetReceivedService);
        }

        /// <summary>
        /// Does nothing before SetupConnection has run. A positive time schedules an unblock; 0
        /// leaves reconnection blocked until SetConnectionBlocked(false) is called, which restarts
        /// reconnecting if the link is down.
        /// </summary>
        public void BlockReconnection(int blockTimeInSeconds = 0)
        {
            if (reconnectionController != null)
            {
                reconnectionController.SetConnectionBlocked(true);
                if (blockTimeInSeconds > 0)
                {
                    StartCoroutine(UnblockReconnection(blockTimeInSeconds));
                }
            }
        }

        private IEnumerator UnblockReconnection(int seconds)
        {
            yield return new WaitForSeconds(seconds);
            reconnectionController.SetConnectionBlocked(false);
        }
		
        private MonoBehaviourWrapper CreateMonoBehaviourWrapper()
        {
            // Adds a new component on every call, so the socket provider and the packet received
            // service each get their own wrapper.
            return gameObject.AddComponent<MonoBehaviourWrapper>();
        }

        private SocketProvider CreateSocketProvider()
        {
            // Created once and cached in its field, so repeated calls during setup share one
            // instance.
            return socketProvider = socketProvider ?? new UnitySocketProvider(CreatePacketReceivedService(), CreateMonoBehaviourWrapper());
        }

        private PacketReceivedService CreatePacketReceivedService()
        {
            return packetReceivedService = packetReceivedService ?? new DefaultPacketReceivedService(CreatePacketFactory(), CreateMonoBehaviourWrapper());
        }

        private IPacketFactory CreatePacketFactory()
        {
            if (packetFactory == null)
            {
                TeenPattiPacketFactory teenPattiPacketFactory = new TeenPattiPacketFactory();
                // The factory gets the same cached protocol the connection uses.
                teenPattiPacketFactory.SetProtocol(CreateProtocol());
                teenPattiPacketFactory.Initialize();
                packetFactory = teenPattiPacketFactory;
            }
            return packetFactory;
        }

        private IProtocol CreateProtocol()
        {
            return protocol = protocol ?? new DefaultProtocol(DefaultProtocol.PacketIdType.SHORT);
        }

        public void SetIsFullyLoaded()
        {
            // Forwards to the connection, so it needs Awake to have built it.
            connection.OnClientFullyLoaded();
        }
		public bool IsConnected
		{
			get{return connection.Connected;}
		}
    }
}
