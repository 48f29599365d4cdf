namespace BranoVex.Network.Crypto {
    using BranoVex.Network.Buffer;

    /// <summary>
    /// Connection based Xor cryptor.
    /// This cryptor is directionless meaning that calling decrypt and encrypt will have the
    /// same result, thus decryption and encryption can be interchanged without an issue.
    /// </summary>
    public class XorStreamCryptor : StreamCryptor {

        private readonly byte[] xorKey;
        private readonly int mod;

        public XorStreamCryptor(byte[] xorKey) {
            this.xorKey = xorKey;
            // The mask works only for key lengths that are powers of two. For example, length 4
            // gives mask 3 and indices 0,1,2,3,0,…
            mod = xorKey.Length - 1;
        }

        public void decrypt(ByteBuffer buf) {
            Xor(buf);
        }

        public void encrypt(ByteBuffer buf) {
			Xor(buf);
        }

        private void Xor(ByteBuffer buf) {
            // Both slices share the same content but keep separate positions, so the XOR happens
            // in place over position to limit. The key index restarts at 0 on every call.
            ByteBuffer src = buf.slice();
            ByteBuffer dest = buf.slice();
            int i = 0;
            while (src.hasRemaining()) {
                dest.put((byte)(src.get() ^ xorKey[i++ & mod]));
            }
        }
    }
}
