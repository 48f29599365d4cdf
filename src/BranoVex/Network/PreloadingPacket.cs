namespace BranoVex.Network
{
    /// <summary>
    /// Marks a packet (the auth packets) that Connection.SendPacket lets out before the client is
    /// fully loaded.
    /// </summary>
    public interface PreloadingPacket
    {
    }
}
