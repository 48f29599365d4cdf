/*
 * Contract for encrypting and decrypting the contents of a ByteBuffer; neither method returns
 * anything.
 */
using BranoVex.Network.Buffer;

namespace BranoVex.Network.Crypto
{
	public interface StreamCryptor 
	{
		void decrypt(ByteBuffer buf);
		void encrypt(ByteBuffer buf);
	}
}
