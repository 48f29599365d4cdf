/*
 * Supplies Socket instances to callers that need a connection.
 */
namespace BranoVex.Network
{
	public interface SocketProvider
	{
		Socket GetSocket();
	}
}
