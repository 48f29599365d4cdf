/*
 * Splits a stream of bytes into length-prefixed packets, decodes each one through the packet
 * factory, and dispatches decoded packets to the methods registered as listeners for the packet's
 * type or any of its base types. HandleReceivedPacket is called by the socket wrapper after new
 * bytes raise the buffer's limit, and it keeps its progress in the ReadStateObject so a packet
 * spread over several receives is finished later. Subclasses decide when decoded packets run and
 * how listener methods are found. SetConnection must be called before bytes arrive, because
 * ParsePacket reads the connection's crypt context.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using BranoVex.Network.Buffer;
using UnityEngine;

namespace BranoVex.Network.Packets
{
    public abstract class APacketReceivedService : PacketReceivedService
    {
        protected Connection connection;

        protected IPacketFactory packetFactory;

        protected readonly Dictionary<Type, List<PacketListenerMethod>> packetListeners = new Dictionary<Type, List<PacketListenerMethod>>();

        protected int methodHandlersCount;

        protected APacketReceivedService(IPacketFactory packetFactory)
        {
            this.packetFactory = packetFactory;
        }

        public void SetConnection(Connection connection)
        {
            this.connection = connection;
        }

        public void HandleReceivedPacket(ReadStateObject readStateObject)
        {
            ByteBuffer readBuffer = readStateObject.ReadBuffer;

            if (readStateObject.ReadState == ReadState.Start)
            {
                // With fewer than two bytes the state stays Start and nothing is consumed, so the
                // next call tries the header again.
                if (readBuffer.remaining() < 2)
                {
                    return; //still waiting for packet size header
                }

                int packetSize = readBuffer.getShort();
                // A size below 2, including a negative one from the signed short, cannot hold its
                // own header, so every buffered byte is dropped and framing starts over with the
                // next receive.
                if (packetSize < 2)
                {
                    Debug.LogError("Received invalid packet size: " + packetSize + ". Discarding buffered data.");
                    readBuffer.clear();
                    readBuffer.limit(0);
                    readStateObject.ReadingPacketSize = 0;
                    readStateObject.ReadState = ReadState.Start;
                    return;
                }
                // The size counts its own two bytes, so a header of 10 leaves 8 bytes of id and
                // fields to wait for.
                readStateObject.ReadingPacketSize = packetSize - 2;
            }

            // In the Continue state the header was consumed on an earlier call, so the code goes
            // straight to this check.
            if (readBuffer.remaining() < readStateObject.ReadingPacketSize)
            {
                readStateObject.ReadState = ReadState.Continue; //still waiting for rest of packet
            }
            else
            {
                ParsePacket(readBuffer, readStateObject.ReadingPacketSize);
                // CleanupBuffer keeps any leftover bytes for the next packet, or empties the
                // buffer when nothing remains.
                CleanupBuffer(readBuffer);

                readStateObject.ReadState = ReadState.Start;

                //To prevent packets stalls (When on slow connections) we attempt to handle another packet if we have the buffer contains more bytes
                if (readBuffer.hasRemaining())
                {
                    // Each further whole packet in the buffer adds one level of recursion, so a
                    // receive holding many small packets recurses once for each of them.
                    HandleReceivedPacket(readStateObject);
                }
            }
        }

        protected abstract void HandleIncomingPacket(Packet packet);
        public abstract void ExecuteReceivedPacketTask();
        public abstract bool RegisterPacketListeners(object objectInstance);

        /// <summary>
        /// Only methods with exactly one parameter are kept, keyed by that parameter's declared
        /// type, so a parameter typed as a base packet class receives every subclass through
        /// ExecutePacket; type is used only in the error message.
        /// </summary>
        protected void RegisterPacketListenerMethod(object packetHandlerInstance, MethodInfo method, Type type)
        {
            ParameterInfo[] paramTypes = method.GetParameters();
            if (paramTypes.Length == 1)
            {
                Type packetType = paramTypes[0].ParameterType;

                List<PacketListenerMethod> listenerMethods = packetListeners.ContainsKey(packetType) ? packetListeners[packetType] : (packetListeners[packetType] = new List<PacketListenerMethod>());                
                listenerMethods.Add(new PacketListenerMethod(packetHandlerInstance, method));

                methodHandlersCount++;
            }
            else
            {
                Debug.LogError(String.Format("PacketListener Method: {0}#{1} Does not have 1 parameter!", type.FullName, method.Name)); 
            }
        }

        /// <summary>
        /// Removes the instance's methods from every list but leaves empty lists in place and does
        /// not lower methodHandlersCount.
        /// </summary>
        public void UnregisterPacketListeners(object objectInstance)
        {
            foreach (var listenerMethods in packetListeners.Values)
            {
                listenerMethods.RemoveAll(p => p.PacketListenerInstance == objectInstance);
            }
        }
        
        /// <summary>
        /// Walks from the concrete type up through its base types, so a packet C that derives from
        /// B runs C's listeners first and then B's. Only a concrete type with no listeners gets the
        /// warning, and an exception thrown inside a listener comes out of MethodInfo.Invoke
        /// wrapped in TargetInvocationException.
        /// </summary>
        protected void ExecutePacket(Packet packet)
        {
            if (packet == null)
            {
                return;
            }

            //Run through packet v packet type hierarchy
            for (Type packetType = packet.GetType(); packetType != null; packetType = packetType.BaseType)
            {
                if (packetListeners.ContainsKey(packetType))
                {
                    List<PacketListenerMethod> packetListenersMethods = packetListeners[packetType];
                    foreach (var packetListener in packetListenersMethods)
                    {
                        packetListener.Invoke(packet);
                    }
                    Debug.Log(String.Format("Executed packet: {0} to {1} packet listeners. Listening for type {2}", packet.GetType().FullName, packetListenersMethods.Count, packetType.FullName));
                }
                else if(packetType == packet.GetType())
                    Debug.LogWarning(String.Format("Recieved Packet {0} which has no packet handlers?!", packet.GetType().FullName));
            }
        }

        private void ParsePacket(ByteBuffer readBuffer, int packetSize)
        {
            // The slice starts at the current position and is limited to the packet's size, so a
            // packet that reads too far stops at its own end instead of running into the next
            // packet. The whole slice is decrypted before the factory reads the id.
            ByteBuffer safeReadBuffer = (ByteBuffer)readBuffer.slice().limit(packetSize);
            connection.CryptContext.decrypt(safeReadBuffer);

            Packet packet = packetFactory.CreatePacket(safeReadBuffer, connection.CryptContext);

            if (packet != null)
            {
                if (safeReadBuffer.hasRemaining())
                {
                    Debug.Log("Packet not fully read!: " + safeReadBuffer);
                }
                
                HandleIncomingPacket(packet);
            }

            // The outer buffer moves past the full packet size however much the packet read, and
            // even when the id was unknown, which keeps the framing aligned.
            readBuffer.position(readBuffer.Position + packetSize);
        }

        private void CleanupBuffer(ByteBuffer readBuffer)
        {
            if (readBuffer.hasRemaining())
            {
                readBuffer.compactForReading();
            }
            else
            {
                readBuffer.clear();
                readBuffer.limit(0);
            }
        }

        /// <summary>
        /// Pairs a listener instance with one of its reflected methods; Invoke passes the packet as
        /// that method's single argument.
        /// </summary>
        protected class PacketListenerMethod
        {
            internal readonly object PacketListenerInstance;
            private readonly MethodInfo packetListenerMethod;

            public PacketListenerMethod(object packetListenerInstance, MethodInfo packetListenerMethod)
            {
                this.PacketListenerInstance = packetListenerInstance;
                this.packetListenerMethod = packetListenerMethod;
            }

            internal void Invoke(params object[] parameters)
            {
                packetListenerMethod.Invoke(PacketListenerInstance, parameters);
            }
        }
    }
}
