/*
 * Its empty Start and Update give it no behaviour.
 */
using UnityEngine;

public class PdmObjectMono : MonoBehaviour {

	void Start () {
		
	}
	
	void Update () {
	}
}
