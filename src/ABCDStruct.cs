/*
 * Holds four unsigned 32-bit words, named A through D, in one mutable value type.
 */
using UnityEngine;

internal struct ABCDStruct
{
	public uint A,B,C,D;
}
