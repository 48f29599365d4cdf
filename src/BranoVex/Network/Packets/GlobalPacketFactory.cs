/*
 * Adds nothing to APacketFactory; ModulePacketIds registers its packets into an instance of this
 * type.
 */
using BranoVex.Network.Buffer;
using BranoVex.Network.Crypto;
using UnityEngine;

namespace BranoVex.Network.Packets
{
    public class GlobalPacketFactory : APacketFactory
    {
        public GlobalPacketFactory() 
        {

        }
    }
}
