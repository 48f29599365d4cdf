/*
 * A base for factories that register their packets in RegisterPackets; Initialize runs that and
 * logs how many ids were registered, a count that leaves out duplicates the base rejected.
 */
using UnityEngine;

namespace BranoVex.Network.Packets
{
    public abstract class PacketFactoryImpl : APacketFactory
    {
        protected PacketFactoryImpl()
        {

        }

        public void Initialize()
        {
            RegisterPackets();

            Debug.Log(string.Format("PacketFactory Initialized with {0} packets", packetsTypeMap.Count));
        }

        protected abstract void RegisterPackets();
    }
}
