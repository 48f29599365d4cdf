/*
 * Bobs the object vertically around its Awake position by maxOffset times sin(4 × elapsed
 * seconds).
 */
using UnityEngine;

public class Undulator : MonoBehaviour {

	Vector3 pos;
	public float maxOffset;

	void Awake() {
		pos = transform.position;
	}

	float time;

	// Update is called once per frame
	void Update () {
		float offset = maxOffset * Mathf.Sin (4*time);

		time += Time.deltaTime;

		transform.position = new Vector3 (pos.x, pos.y+offset, pos.z);
	}
}
