/*
 * Accepts read results, runs received-packet tasks, and registers or unregisters listener objects.
 */
using System;
namespace BranoVex.Network.Packets
{
	public interface PacketReceivedService
	{
		void HandleReceivedPacket(ReadStateObject readStateObject);
		void ExecuteReceivedPacketTask();

		/// <summary>
		/// Registration reports a bool result; unregistering returns nothing.
		/// </summary>
		bool RegisterPacketListeners(Object objectInstance);
		void UnregisterPacketListeners(object objectInstance);
	}
}
