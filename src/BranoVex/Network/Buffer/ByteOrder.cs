/*
 * Names the two byte orders that a buffer can use for multi-byte values.
 */
using System;

namespace BranoVex.Network.Buffer
{
	public enum ByteOrder
	{
		BIG_ENDIAN,
		LITTLE_ENDIAN
	};
}
