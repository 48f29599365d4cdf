/*
 * Lists the supported languages; ENGLISH has ordinal 0 and INDIAN has ordinal 1.
 */
using UnityEngine;

public enum Language
{
	ENGLISH,
	INDIAN
};
