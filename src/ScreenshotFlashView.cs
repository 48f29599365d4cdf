/*
 * TakeScreenshot resets the flash sprite and caption to opaque white, shows them and restarts
 * FadeOutCo. FadeOutCo lowers both alphas by 0.02 per fixed update, about 50 steps from full
 * opacity, then hides both objects.
 */
using System.Collections;
using UnityEngine;

public class ScreenshotFlashView : MonoBehaviour {
	private UILabel label_text;
	private UISprite sprite_flash;

	private void Awake() {
		label_text = transform.FindChild("Label_Text").GetComponent<UILabel>();
		sprite_flash = transform.FindChild("Sprite_Flash").GetComponent<UISprite>();
	}
	
	public void TakeScreenshot() {
		sprite_flash.color = Color.white;
		label_text.color = Color.white;
		label_text.gameObject.SetActive(true);
		sprite_flash.gameObject.SetActive(true);
		// Stopping the fade by name first keeps repeated calls from running two fades at once.
		StopCoroutine("FadeOutCo");
		StartCoroutine("FadeOutCo");
	}
	
	private IEnumerator FadeOutCo() {
		while (sprite_flash.color.a > 0) {
			sprite_flash.color -= new Color(0f, 0f, 0f, 0.02f);
			label_text.color -= new Color(0f, 0f, 0f, 0.02f);
			yield return new WaitForFixedUpdate();
		}
		label_text.gameObject.SetActive(false);
		sprite_flash.gameObject.SetActive(false);
	}
}
