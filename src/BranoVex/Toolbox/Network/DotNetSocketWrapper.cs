/*
 * Wraps a .NET Socket for the packet layer: it connects, sends, and runs a chain of asynchronous
 * receives whose bytes go to the packet received service. Each completed receive raises the
 * buffer's limit by the number of bytes read, lets the service consume whole packets, then starts
 * the next receive into the space after the limit. The active flag decides whether the chain goes
 * on; Disconnect and Close clear it, and OnConnected sets it from socket.Connected. BeginConnect
 * works here, while Connect works only in a subclass that overrides it.
 */
using System;
using System.Net;
using System.Net.Sockets;
using UnityEngine;

namespace BranoVex.Toolbox.Network
{
    public class DotNetSocketWrapper : BranoVex.Network.Socket
    {
        protected readonly Socket socket;
        protected BranoVex.Network.Packets.PacketReceivedService packetReceivedService;
        private bool active;

        public DotNetSocketWrapper(Socket socket, BranoVex.Network.Packets.PacketReceivedService packetReceivedService)
        {
            this.socket = socket;
            this.packetReceivedService = packetReceivedService;
        }

        public void BeginConnect(IPEndPoint ipEndPoint, Action<bool> OnConnectedResult)
        {
            // The caller's callback travels as the async state and comes back through
            // result.AsyncState in OnConnected.
            socket.BeginConnect(ipEndPoint, OnConnected, OnConnectedResult);
        }

        public virtual void Connect(IPEndPoint ipEndPoint, Action<bool> OnConnectedResult)
        {
            throw new NotSupportedException();
        }

        public bool Connected
        {
            get { return socket.Connected; }
        }

        public void BeginSend(byte[] byteArray, int startIndex, int endIndex)
        {
            // The third argument reaches Socket.BeginSend as the number of bytes to send, counted
            // from startIndex.
            socket.BeginSend(byteArray, startIndex, endIndex, SocketFlags.None, SendCallback, null);
        }

        public void Send(byte[] byteArray, int startIndex, int endIndex)
        {
            socket.Send(byteArray, startIndex, endIndex, SocketFlags.None);
        }

        private void SendCallback(IAsyncResult result)
        {
            int i = socket.EndSend(result);
        }

        protected virtual void OnConnected(IAsyncResult result)
        {
            try
            {
                // Waits up to 3000 ms for the connect to finish; after a timeout, the
                // socket.Connected check below still decides what happens.
                if (!result.AsyncWaitHandle.WaitOne(3000))
                {
                    Debug.Log("TimeOut");
                    active = false;
                }
                if (socket.Connected)
                {
                    socket.EndConnect(result);
                    BranoVex.Network.ReadStateObject readStateObject = new BranoVex.Network.ReadStateObject();
                    var readBuffer = readStateObject.ReadBuffer;
                    // The first receive fills the buffer from index 0, as the new ReadStateObject
                    // has limit 0. Its callback reads active and may run before this method ends.
                    active = true;
                    socket.BeginReceive(readBuffer.array(), 0, readBuffer.Capacity, SocketFlags.None, ReceiveCallback, readStateObject);
                }
                else
                {
                    Debug.Log("Not connected");
                }
            }
            catch (Exception ex)
            {
                Debug.Log("Error connecting to server: " + socket.RemoteEndPoint  + " error: " + ex);
            }

            // Both the success path and the failure path end here, so the caller's callback runs
            // once for each connect attempt.
            OnConnected((Action<bool>) result.AsyncState);
        }

        protected void OnConnected(Action<bool> ConnectedCallbacked)
        {
            Debug.Log("Connected " + socket.Connected + " " + socket.GetHashCode());
            // Taking active from the connection state means a failed connect leaves the receive
            // chain stopped.
            active = socket.Connected;
            if (ConnectedCallbacked != null)
                ConnectedCallbacked(socket.Connected);
        }

        /// <summary>
        /// Runs on the thread that completes the receive, not on Unity's main thread, so everything
        /// HandleReceivedPacket touches is reached from that thread.
        /// </summary>
        private void ReceiveCallback(IAsyncResult ar)
        {
            BranoVex.Network.ReadStateObject readStateObject = (BranoVex.Network.ReadStateObject)ar.AsyncState;
            var readBuffer = readStateObject.ReadBuffer;

            int bytesRead;
            try
            {
                bytesRead = socket.EndReceive(ar);
            }
            catch (SocketException ex)
            {
                // A connection reset by the server ends receiving; the socket reports not
                // connected from here, so the drop is noticed as after a disconnect.
                Debug.LogWarning("Receive failed: " + ex.Message);
                return;
            }

            ReadByteBuffer(bytesRead, readBuffer, readStateObject);

            if (active)
            {
                try
                {
                    SocketError errorCode;
                    // The next receive writes after Limit, so unread bytes of a partial packet
                    // stay in place and the new bytes are joined to them.
                    socket.BeginReceive(readBuffer.array(), readBuffer.Limit, readBuffer.Capacity - readBuffer.Limit, SocketFlags.None, out errorCode, ReceiveCallback, readStateObject);
                    // A receive that fails to start ends reading as a closed connection does.
                    if (errorCode != SocketError.Success)
                    {
                        Debug.LogWarning("Receive failed: " + errorCode);
                        Disconnect();
                    }
                }
                catch (Exception ex)
                {
                    Debug.LogError("Error while executing socket.BeginReceive: " + ex);
                }
            }
        }

        /// <summary>
        /// A read of 0 bytes is how a receive reports that the peer closed, so it leads to
        /// Disconnect. Otherwise, with Limit 10 and 20 bytes read, the limit becomes 30. Exceptions
        /// from packet handling are logged and swallowed so that receiving continues.
        /// </summary>
        protected void ReadByteBuffer(int bytesRead, BranoVex.Network.Buffer.ByteBuffer readBuffer, BranoVex.Network.ReadStateObject readStateObject)
        {
            //Done reading - handle packet
            if (bytesRead > 0)
            {
                int newPosition = readBuffer.Limit + bytesRead;
                readBuffer.limit(newPosition);
                try
                {
                    packetReceivedService.HandleReceivedPacket(readStateObject);
                }
                catch (Exception e)
                {
                    Debug.Log("Error handling packet: " + e);
                }
            }
            else //No data received - disconnected
            {
                Debug.LogWarning("Received Disconnect Request from Server! Disconnecting...");
                Disconnect();
            }
        }

        public void Shutdown()
        {
            socket.Shutdown(SocketShutdown.Both);
        }

        public void Disconnect(bool reuse = false)
        {
            socket.Disconnect(reuse);
            active = false;
        }

        public void Close()
        {
            socket.Close();
            active = false;
        }

        public override int GetHashCode()
        {
            // Hashes by the wrapped socket, so this matches the hash logged in OnConnected.
            return socket.GetHashCode();
        }
    }
}
