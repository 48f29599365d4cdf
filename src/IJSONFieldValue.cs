/*
 * Lets a value produce its own string form for JSON field output.
 */
using UnityEngine;

public interface IJSONFieldValue {
	string Serialize();
}
