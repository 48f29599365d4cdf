namespace BranoVex.Network
{
    /// <summary>
    /// Marks a packet whose body ConnectionImpl encrypts and APacketFactory decrypts with the
    /// CryptContext ciphers.
    /// </summary>
    public interface EncryptedPacket
    {
    }
}
