/*
 * Selector hook: returning false from DoActions keeps the previously selected tab.
 */
using UnityEngine;

public abstract class NGUITabActions : MonoBehaviour {
	
	public abstract bool DoActions(string name);
	
}
