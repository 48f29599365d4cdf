/*
 * Maps packet ids to packet types in both directions and builds packets from incoming bytes: it
 * reads the id, creates the registered type by reflection, and lets the packet read its own
 * fields. SetProtocol must be called before CreatePacket, because both the id width and the field
 * encoding come from the protocol.
 */
using System;
using System.Collections.Generic;
using BranoVex.Network.Buffer;
using BranoVex.Network.Crypto;
using UnityEngine;

namespace BranoVex.Network.Packets
{
    public class APacketFactory : IPacketFactory
    {
        protected readonly Dictionary<PacketId, Type> packetsTypeMap = new Dictionary<PacketId, Type>();
        private readonly Dictionary<Type, PacketId> packetIdsMap = new Dictionary<Type, PacketId>();

        public APacketFactory()
        {
        }

        private IProtocol protocol;

        public void SetProtocol(IProtocol protocol)
        {
            this.protocol = protocol;
        }

        /// <summary>
        /// Returns null, after logging, when the id was never registered, and leaves the rest of
        /// the buffer unread. Registered types need a parameterless constructor for
        /// Activator.CreateInstance, and encrypted packet types get decryptPacket on the buffer
        /// before their fields are read.
        /// </summary>
        public Packet CreatePacket(ByteBuffer readBuffer, CryptContext cryptContext = null)
        {
            PacketId id = new PacketId(protocol.ReadPacketId(readBuffer));
            Packet packet = null;

            if (packetsTypeMap.ContainsKey(id))
            {
                Type type = packetsTypeMap[id];
                packet = (Packet) Activator.CreateInstance(type);

                if (cryptContext != null && packet is EncryptedPacket)
                {
                    cryptContext.decryptPacket(readBuffer);
                }

                packet.SetPacketId(id);

                packet.ReadPacket(protocol, readBuffer, this);
            }
            else
            {
                Debug.Log("[PacketFactoryImpl] Packet " + id + " not found");
            }

            return packet;
        }

        public PacketId GetPacketId(Packet packet)
        {
            // Throws KeyNotFoundException for a packet type that was never registered.
            return packetIdsMap[packet.GetType()];
        }

        protected internal void RegisterPacket<T>(int id) where T : Packet
        {
            PacketId packetId = new PacketId(id);

            // A duplicate id keeps the first type and only logs the second; registering one type
            // under two ids leaves the later id in packetIdsMap.
            if (packetsTypeMap.ContainsKey(packetId))
            {
                Debug.LogError("[PacketFactoryImpl] Registered Packet" + packetId + " twice!");
            }
            else
            {
                Type type = typeof (T);

                packetsTypeMap[packetId] = type;
                packetIdsMap[type] = packetId;
            }
        }
    }
}
