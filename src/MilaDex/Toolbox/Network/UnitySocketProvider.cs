/*
 * Each GetSocket call creates a new IPv4 TCP socket with NoDelay set and wraps it in
 * DotNetSocketWrapperUnity. Every socket it returns shares the packet received service and
 * MonoBehaviourWrapper given to the constructor. NoDelay turns off Nagle's algorithm, so small
 * writes go out at once instead of waiting to be combined.
 */
using System.Net.Sockets;
using BranoVex.Toolbox.Network;
using BranoVex.Network.Packets;
using Toolbox.Unity;

namespace MilaDex.Toolbox.Network
{
    public class UnitySocketProvider : BranoVex.Network.SocketProvider
    {
        private PacketReceivedService packetReceivedService;
        private MonoBehaviourWrapper monoBehaviourWrapper;

        public UnitySocketProvider(PacketReceivedService packetReceivedService, MonoBehaviourWrapper monoBehaviourWrapper)
        {
            this.packetReceivedService = packetReceivedService;
            this.monoBehaviourWrapper = monoBehaviourWrapper;
        }

        public BranoVex.Network.Socket GetSocket()
        {
            return new BranoVex.Network.DotNetSocketWrapperUnity(new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp)
			{ NoDelay = true }, packetReceivedService, monoBehaviourWrapper);
        }
    }
}
