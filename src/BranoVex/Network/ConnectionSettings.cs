/*
 * Holds compile-time network constants; the buffer size 32 * 1024 evaluates to 32768.
 */
namespace BranoVex.Network
{
    public static class ConnectionSettings
    {
        public const int BUFFER_SIZE = 32 * 1024;
        public const int CONNECTION_TIMEOUT = 5000;
    }
}
