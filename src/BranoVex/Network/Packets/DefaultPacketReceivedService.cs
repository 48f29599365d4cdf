/*
 * Queues decoded packets and runs them from Unity's update loop, so listener methods are invoked
 * during the frame update and not on the socket's receive path. Listener methods are found by
 * reflection on methods carrying PacketListener. Initialize registers those of the scene's
 * EventDispatcher and hooks the update and disconnect events, so SetConnection must come before
 * Initialize. A disconnect empties the queue except for packets marked to run after a disconnect,
 * and while execution is paused, packets stay queued.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using TeenPatti.Network.Packets;
using Toolbox.Unity;
using Object = UnityEngine.Object;

namespace BranoVex.Network.Packets
{
    public class DefaultPacketReceivedService : APacketReceivedService
    {
        protected MonoBehaviourWrapper monoBehaviourWrapper;
        private readonly Queue<Packet> receivedPacketsQueue;
        private bool IsExecutionPaused;

        private int servicesWithMethodHandlersCount;

        public DefaultPacketReceivedService(IPacketFactory packetFactory, MonoBehaviourWrapper monoBehaviourWrapper) : base(packetFactory)
        {
            this.monoBehaviourWrapper = monoBehaviourWrapper;
            receivedPacketsQueue = new Queue<Packet>();
        }

        public void Initialize()
        {
            RegisterInjectorPacketListeners();

            UnityEngine.Debug.Log(String.Format("Packet Received Service Initialized with {0} packets on {1} services with a total of {2} method handlers", packetListeners.Count, servicesWithMethodHandlersCount, methodHandlersCount));

            monoBehaviourWrapper.OnUpdateEvent += ExecuteReceivedPacketTask;
            connection.OnDisconnectedEvent += ClearReceivedPacketsQueue;
        }

        private void RegisterInjectorPacketListeners()
        {
            // FindObjectOfType returns null when the scene has no such object, and
            // RegisterPacketListeners then throws on its GetType call.
            Object eventDispatcher = Object.FindObjectOfType<EventDispatcher>();
            RegisterPacketListeners(eventDispatcher);
        }

        /// <summary>
        /// Returns true when at least one method carries PacketListener, even if
        /// RegisterPacketListenerMethod then rejects that method for its parameter count.
        /// </summary>
        public override bool RegisterPacketListeners(object objectInstance)
        {
            Type objType = objectInstance.GetType();

            bool valid = false;
            foreach (MethodInfo method in objType.GetMethods(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance))
            {                
                if (Attribute.GetCustomAttribute(method, typeof(PacketListener), true) == null)
                    continue;

                valid = true;
                RegisterPacketListenerMethod(objectInstance, method, objType);
            }
            return valid;
        }

        protected override void HandleIncomingPacket(Packet packet)
        {
            // Enqueueing happens on the receive path; this lock pairs with the dequeue in
            // executeReceivedPackets.
            lock (receivedPacketsQueue)
            {
                receivedPacketsQueue.Enqueue(packet);
            }
        }

        /// <summary>
        /// Drains the whole queue and puts back only the PacketForceHandledAfterDC packets, in
        /// their original order.
        /// </summary>
        public void ClearReceivedPacketsQueue()
        {
            lock (receivedPacketsQueue)
            {
                List<Packet> forcePackets = new List<Packet>();
                while (receivedPacketsQueue.Count > 0)
                {
                    Packet packet = receivedPacketsQueue.Dequeue();
                    if (packet is PacketForceHandledAfterDC)
                    {
                        forcePackets.Add(packet);
					}
                }

                foreach (Packet forcePacket in forcePackets)
                {
                    receivedPacketsQueue.Enqueue(forcePacket);
				}
            }
        }

        public void SetPausePacketExecution(bool pause)
        {
            IsExecutionPaused = pause;
        }

        public override void ExecuteReceivedPacketTask()
        {
            if (!IsExecutionPaused)
            {
                executeReceivedPackets();
            }
        }

		/// <summary>
		/// A batched packet is not passed to listeners itself; each packet inside it runs in order.
		/// Packets queued while this loop runs are executed in the same update.
		/// </summary>
		private void executeReceivedPackets()
		{
			while (receivedPacketsQueue.Count > 0)
			{
				Packet packet;
				lock (receivedPacketsQueue)
				{
					packet = receivedPacketsQueue.Dequeue();
				}

				SM_BATCHED_PACKET bpacket = packet as SM_BATCHED_PACKET;
				if (bpacket == null)
				{
					ExecutePacket(packet);
				}
				else
				{
					foreach (Packet p in bpacket.packets)
					{
						ExecutePacket(p);
					}
				}
			}
		}
    }
}
