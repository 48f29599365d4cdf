/*
 * Holds a connection's ciphers: an RSA pair that encrypts or decrypts a packet body in place, and
 * an optional StreamCryptor applied to whole frames, which encrypt and decrypt skip while it is
 * null.
 */
namespace BranoVex.Network.Crypto {
    using BranoVex.Network.Buffer;
    using System;
    using System.Security.Cryptography;

    public class CryptContext {
        public RSACryptoServiceProvider encryptCipher;
        public RSACryptoServiceProvider decryptCipher;
        public StreamCryptor StreamCryptor;

        public void encryptPacket(ByteBuffer byteBuffer) { 
            doCiphering(byteBuffer, encryptCipher.Encrypt);
        }
        public void decryptPacket(ByteBuffer byteBuffer) { 
             doCiphering(byteBuffer, decryptCipher.Decrypt);
        }

        public void decrypt(ByteBuffer byteBuffer) {
            if (StreamCryptor != null) {
                StreamCryptor.decrypt(byteBuffer);
            }
        }

        public void encrypt(ByteBuffer byteBuffer) {
            if (StreamCryptor != null) {
                StreamCryptor.encrypt(byteBuffer);
            }
        }

        /// <summary>
        /// Copies bytes from position to limit, runs the RSA function with OAEP off (PKCS#1 v1.5
        /// padding), and writes the result back at the same position; the mark restores the
        /// position and the limit ends after the possibly longer output.
        /// </summary>
        private void doCiphering(ByteBuffer byteBuffer, Func<byte[], bool, byte[]> cipherFunc) {
            byte[] byteArray = byteBuffer.array();
            int offset = byteBuffer.arrayOffset() + byteBuffer.Position;
            byte[] encryptBytes = new byte[byteBuffer.remaining()];
            System.Buffer.BlockCopy(byteArray, offset, encryptBytes, 0, encryptBytes.Length);
            byte[] encryptedBytes = cipherFunc(encryptBytes, false);
            byteBuffer.mark().Limit = byteBuffer.Capacity;
            byteBuffer.put(encryptedBytes).Limit = byteBuffer.Position;
            byteBuffer.reset();
        }
    }
}
