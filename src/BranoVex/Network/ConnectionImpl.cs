/*
 * Connects a socket to a DNS-resolved host, tracks an in-progress connect, tears the socket down
 * and writes framed packets onto it. Both public connect methods pass an endpoint to the private
 * Connect, which takes a socket from the provider and reports through OnConnectedResult.
 * StartSendPacket frames each packet as length, id and body and applies the CryptContext ciphers
 * before sending.
 */
namespace BranoVex.Network {
    using System;
    using BranoVex.Network.Packets;
    using BranoVex.Network.Buffer.Exceptions;
    using BranoVex.Network.Buffer;
    using System.Net;
    using BranoVex.Network.Exceptions;
    using BranoVex.Network.Crypto;
    using MilaDex.Toolbox.Util;

    public class ConnectionImpl : Connection{
        SocketProvider socketProvider;
        private IProtocol protocol;
        private IPacketFactory packetFactory;
        private Socket socket;
        private bool connecting;
        private IPEndPoint endPoint;
        private string lastConnectIp;
        private int lastConnectPort;

        public ConnectionImpl() { 
        }

        public ConnectionImpl(SocketProvider socketProvider, IProtocol protocol, IPacketFactory packetFactory) {
            this.socketProvider = socketProvider;
            this.protocol = protocol;
            this.packetFactory = packetFactory;
        }

        public override void Connect(string ipAddressStr, int port) {
            try { 
                // Host and port are stored before resolving, so ConnectToLastEndPoint can retry
                // even if this lookup throws.
                lastConnectIp = ipAddressStr;
                lastConnectPort = port;
                IPAddress ipAddress = Dns.GetHostAddresses(ipAddressStr)[0];
                endPoint = new IPEndPoint(ipAddress, port);
                Debug.Log("Attempting to connect to: " + endPoint);
                Connect(endPoint, OnConnectedResult);
            }
            catch (Exception e) {
                Debug.Log("Couldn't get ip address, no internet connection!");
                // A lookup failure is reported like a failed connect, so listeners get
                // OnConnected(false).
                OnConnectedResult(false);
            }
        }
        public override void ConnectToLastEndPoint() {
            if (string.IsNullOrEmpty(lastConnectIp)) {
                Debug.LogError("Can't call connect to last end point before calling connect");
            }
            else {
                // A null endpoint means building it in Connect threw, so resolution is tried again
                // here.
                if (endPoint == null) {
                    try {
                        IPAddress ipAddress = Dns.GetHostAddresses(lastConnectIp)[0];
                        endPoint = new IPEndPoint(ipAddress, lastConnectPort);
                        Connect(endPoint, OnConnectedResult);
                    }
                    catch (Exception e) {
                        Debug.Log("Couldn't get ip address, no internet connection!");
                    }
                }
                else {
                    Debug.Log("Trying to reconnect to " + endPoint);
                    Connect(endPoint, OnConnectedResult);
                }
            }
        }

        private void Connect(IPEndPoint ip, Action<bool> OnConnected) {
            if (!this.Connected) {
                this.connecting = true;
                try{
                    this.socket = socketProvider.GetSocket();
                    // On the OSX web player the connect is made inline and its result read back
                    // from socket.Connected at once; elsewhere BeginConnect is handed the
                    // callback.
                    if (PlatformHelper.IsOSXWebPlayer()) {
                        this.socket.Connect(endPoint, OnConnected);
                        if (OnConnected != null) {
                            OnConnected(this.socket.Connected);
                        }
                    }
                    else {
                       this.socket.BeginConnect(endPoint, OnConnected);
                    }
                    
                }
                catch (Exception e) {
                    Debug.LogWarning("ConnectionImpl Connect Error: " + e);
                    this.connecting = false;
                }
            }
            else {
                Debug.LogWarning("Attempting to connect to server when already connected!");
            }
        }

        /// <summary>
        /// connecting is cleared before listeners run, so handlers already see Connecting as false.
        /// </summary>
        private void OnConnectedResult(bool success) {
            this.connecting = false;
            if (OnConnected != null) {
                OnConnected(success);
            }
        }

        public override bool Connected {
            get { return socket != null && socket.Connected; }
        }

        public override bool Connecting {
            get { return this.connecting; }
        }

        public override void Disconnect() {
            // The base call resets the loaded flag, so later SendPacket calls queue non-preloading
            // packets until OnClientFullyLoaded runs again.
            base.Disconnect();
            bool wasDisconnected = false;
            if (this.Connected) {
                Debug.Log("Disconnecting Socket");
                try {
                    socket.Shutdown();
                    socket.Disconnect(false);
                }catch (Exception e){ 
                    Debug.LogWarning("Exception occured while shutting down socket: " + e);
                }
                wasDisconnected = true;
            }
            else if (this.connecting) {
                Debug.Log("Closing Socket that was connecting");
                socket.Close();
                wasDisconnected = true;
            }

            //We should reconstruct anyway
            this.socket = null;
            this.connecting = false;
            if (wasDisconnected && OnDisconnected != null) {
                OnDisconnected();
            }
        }

        protected override void StartSendPacket(Packet packet) {
            ByteBuffer buffer = ByteBuffer.allocate(32768);
            packet.SetPacketId(packetFactory.GetPacketId(packet));
            // Zero is a placeholder for the frame length, overwritten once the buffer limit is
            // known.
            this.protocol.WriteShort(buffer, 0);
            this.protocol.WritePacketId(buffer, packet.PacketId.Id);
            packet.WritePacket(this.protocol, buffer, packetFactory);
            buffer.flip();
            if (packet is EncryptedPacket) {
                // Skipping the length and id keeps them in clear and encrypts only the body, e.g.
                // with a one-byte id the body starts at offset 3; encryptPacket moves the limit to
                // the ciphertext end.
                buffer.position(2 + this.protocol.GetPacketIdLenght());
                Debug.LogError("Encrypting: " + packet);
                CryptContext.encryptPacket(buffer);
                buffer.position(0);
            }
            // The length field counts itself, the id and the body: 2 + 1 + 10 bytes gives 13.
            this.protocol.WriteShort(buffer, buffer.Limit);
            // Position now sits just after the length, so a cryptor that works from the position,
            // as XorStreamCryptor does, leaves the length readable.
            this.CryptContext.encrypt(buffer);
            buffer.position(0);
            byte[] bytes = buffer.array();
            if (this.Connected) {
                if (PlatformHelper.IsOSXWebPlayer()) {
                    this.socket.Send(bytes, 0, buffer.Limit);
                }
                else {
                    this.socket.BeginSend(bytes, 0, buffer.Limit);
                }
            }
            else {
                Debug.LogWarning("Trying to send " + packet + " with not connected Socket");
            }
        }
    }
}
