/*
 * Marks the methods that DefaultPacketReceivedService registers as packet listeners; it can be
 * placed only on methods.
 */
using System;

namespace BranoVex.Network.Packets
{
	[AttributeUsage (AttributeTargets.Method)]
	public class PacketListener : Attribute
	{
		public PacketListener() { }
	}
}
