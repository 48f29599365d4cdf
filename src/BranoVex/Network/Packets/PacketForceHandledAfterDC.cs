namespace BranoVex.Network.Packets
{
    /// <summary>
    /// Marks a packet that DefaultPacketReceivedService keeps queued, and so still handles, when
    /// the connection drops.
    /// </summary>
    public interface PacketForceHandledAfterDC
    {
    }
}
