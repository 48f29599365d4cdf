namespace BranoVex.Network {
    using BranoVex.Network.Packets;
    using System;
    using System.Collections.Generic;
    using BranoVex.Network.Crypto;
    using UnityEngine;

    /// <summary>
    /// This is an abstract connection class that handles general connection tasks
    /// such as connecting, disconnecting and sendng packets.
    /// </summary>
    public abstract class Connection {
        /// <summary>
        /// These protected delegates back the public events below, so subclasses can invoke them
        /// directly.
        /// </summary>
        protected Action OnDisconnected;
        protected Action<bool> OnConnected;
        protected Action<Packet> onPacketSent;

        //State
        private bool isClientFullyLoaded = false;
        /// <summary>
        /// Buffer for client sent packet while client is loading
        /// </summary>
        private List<Packet> PendingClientPackets = new List<Packet>();

        public CryptContext CryptContext = new CryptContext();

        public event Action OnDisconnectedEvent {
            add { OnDisconnected += value; }
            remove { OnDisconnected -= value; }
        }
        public event Action<bool> OnConnectedEvent {
            add { OnConnected += value; }
            remove { OnConnected -= value; }
        }
        public event Action<Packet> OnPacketSentEvent {
            add { onPacketSent += value; }
            remove { onPacketSent -= value; }
        }

        /// <summary>
        /// Only needed on the client to indicate that the client has finished loading.
        /// This will send all packets that are waiting because the client was loading.
        /// Do NOT call this on the server.
        /// </summary>
        public void OnClientFullyLoaded() {
            // The flush calls StartSendPacket directly, so queued packets skip the Connected check
            // and onPacketSent. They go out in the order they were queued.
            this.isClientFullyLoaded = true;
            foreach (Packet packet in PendingClientPackets) {
                StartSendPacket(packet);
            }
            this.PendingClientPackets.Clear();
        }

        public abstract void Connect(string address, int port);

        public abstract void ConnectToLastEndPoint();

		public abstract bool Connected { get; }

        public abstract bool Connecting { get; }

        public virtual void Disconnect() { 
            // After a disconnect, later packets are queued again until OnClientFullyLoaded is
            // called. Packets already pending are kept.
            this.isClientFullyLoaded = false;
        }

        /// <summary>
        /// Called when the connection is ready to send data.
        /// </summary>
        protected abstract void StartSendPacket(Packet packet);

        /// <summary>
        /// Sends a packet, if the client is not loaded then the packet is simply buffererd
        /// until OnClientFullyLoaded() is called.
        /// </summary>
        public void SendPacket(Packet packet) {
            bool isPreloadingPacket = packet is PreloadingPacket;
            // A PreloadingPacket skips the loading gate but still needs a live connection.
            // Anything sent while disconnected is queued, and only OnClientFullyLoaded flushes it.
            if (this.Connected && (this.isClientFullyLoaded || isPreloadingPacket)) {
                if (onPacketSent != null) {
                    onPacketSent(packet);
                }
                StartSendPacket(packet);
            } else {
                this.PendingClientPackets.Add(packet);
            }
        }
    }
}
