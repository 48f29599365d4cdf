/*
 * Deactivates its GameObject on Start and OnEnable when the screen's classified aspect ratio
 * equals aspectRatio, or, with disableIfOtherRatio set, when it differs.
 */
using TeenPatti.AspectRatio;
using UnityEngine;

public class AspectRatioDisabler : MonoBehaviour {
	public AspectRatio aspectRatio;
	public bool disableIfOtherRatio;

	private void Start() {
		CheckAspectRatio();
	}

	public void OnEnable() {
		CheckAspectRatio();
	}

	private void CheckAspectRatio() {
		Debug.Log("Determining which UI version is required based on aspect ratio.");
		AspectRatio ratio = AspectRatioHelper.GetAspectRatio(Screen.width, Screen.height);
		if (ratio == aspectRatio && !disableIfOtherRatio || ratio != aspectRatio && disableIfOtherRatio) {
			NGUITools.SetActive(gameObject, false);
		}
	}
}
