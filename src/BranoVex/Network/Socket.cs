/*
 * Abstracts a network socket with connect, send and teardown operations, plus a Connected flag.
 */
using System;
using System.Net;

namespace BranoVex.Network
{
    public interface Socket
	{
        bool Connected { get; }

        /// <summary>
        /// Both connect forms report their outcome through the OnConnectedResult callback instead
        /// of a return value.
        /// </summary>
        void BeginConnect(IPEndPoint ipEndPoint, Action<bool> OnConnectedResult);
        void Connect(IPEndPoint ipEndPoint, Action<bool> OnConnectedResult);

        void Shutdown ();
        void Disconnect (bool reuse = false);
        void Close ();
        /// <summary>
        /// Both send forms take the array together with a start and an end index rather than a
        /// length.
        /// </summary>
        void BeginSend (byte[] byteArray, int startIndex, int endIndex);
        void Send (byte[] byteArray, int startIndex, int endIndex);
	}
}
