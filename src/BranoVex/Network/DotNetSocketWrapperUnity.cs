/*
 * Adds a blocking connect to the socket wrapper, then reads the socket by polling on every Unity
 * update and feeds the bytes into the same ReadByteBuffer path the base class uses for
 * asynchronous receives. A single ReadStateObject lives for the whole instance, so the bytes of a
 * partly received packet are kept from one frame to the next.
 */
using System;
using System.Net;
using System.Net.Sockets;
using BranoVex.Toolbox.Network;
using UnityEngine;
using Toolbox.Unity;

namespace BranoVex.Network
{
    public class DotNetSocketWrapperUnity : DotNetSocketWrapper
    {
        private readonly MonoBehaviourWrapper monoBehaviourWrapper;
        private bool initializedSyncronousSockets = false;
        private readonly ReadStateObject readStateObject = new ReadStateObject();

        public DotNetSocketWrapperUnity(System.Net.Sockets.Socket socket, Packets.PacketReceivedService packetReceivedService, MonoBehaviourWrapper monoBehaviourWrapper) : base(socket, packetReceivedService)
        {
            this.monoBehaviourWrapper = monoBehaviourWrapper;
        }

        public override void Connect(IPEndPoint ipEndPoint, Action<bool> OnConnectedResult)
        {
            try
            {
                socket.Connect(ipEndPoint);
                // The flag stops repeated Connect calls from subscribing the poller more than
                // once; it stays set after a disconnect, so a later Connect reuses the same
                // subscription.
                if (!initializedSyncronousSockets)
                {
                    Debug.Log("Initialized Syncronous Socket Processor...");
                    initializedSyncronousSockets = true;
                    monoBehaviourWrapper.OnUpdateEvent += ProcessSyncronousSocketRead;
                }
            }
            catch (Exception ex)
            {
                Debug.LogError("Failed to start syncronous socket connection: " + ex);
            }

            // This runs whether or not the connect threw, so after a failure the callback gets
            // false from socket.Connected.
            OnConnected(OnConnectedResult);
        }

        private void ProcessSyncronousSocketRead()
        {
            // Checking Available first means Receive has data waiting and returns at once instead
            // of blocking the frame.
            if(socket != null && socket.Connected && socket.Available > 0)
            {
                // The read state is kept between polls and new bytes go after Limit, so a packet
                // split across two polls is joined.
                var readBuffer = readStateObject.ReadBuffer;

                int bytesRead = socket.Receive(readBuffer.array(), readBuffer.Limit, readBuffer.Capacity - readBuffer.Limit, SocketFlags.None);

                ReadByteBuffer(bytesRead, readBuffer, readStateObject);
            }
        }
    }
}
