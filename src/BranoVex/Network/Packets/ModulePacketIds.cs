/*
 * Lets a module register its packets under ids that carry the module number in the upper 16 bits
 * and the packet's own number in the lower 16. The GlobalPacketFactory field must be set before
 * Initialize.
 */
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;
using Toolbox.Util;
using UnityEngine;

namespace BranoVex.Network.Packets
{
    public abstract class ModulePacketIds
    {
        protected GlobalPacketFactory GlobalPacketFactory;

        private readonly int moduleId;

        protected ModulePacketIds(int moduleId)
        {
            this.moduleId = moduleId; 
        }

        public void Initialize()
        {
            RegisterPackets();
        }

        protected abstract void RegisterPackets();

        protected void RegisterPacket<T>(int id) where T : Packet
        {
            GlobalPacketFactory.RegisterPacket<T>(EncodePacketId(id));
        }

        private int EncodePacketId(int id)
        {
            // Module 3 with id 5 gives (3 << 16) | 5 = 196613. Bits above 0xFFFF are masked off,
            // so id 0x10005 in module 3 also gives 196613.
            return (moduleId << 16) | (id & 0xffff);
        }
    }
}
