/*
 * Lets an object report whether the execution of packets is currently blocked.
 */
namespace BranoVex.Network.Packets
{
	public interface PacketExecutionBlocker
	{
		bool isExecutionBlocked();
	}
}
