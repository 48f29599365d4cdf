using UnityEngine;

/// <summary>
/// NGUI does not currently support animating color by itself.
/// It's fairly easy to animate it via script, so this script
/// should serve as a quick and easy example of how to do so.
/// </summary>

[ExecuteInEditMode]
[RequireComponent(typeof(UIWidget))]
public class AnimatedColor : MonoBehaviour
{
	UIWidget mWidget;
	public Color color = Color.white;
	void OnEnable () { mWidget = GetComponent<UIWidget>(); LateUpdate(); }


	/// <summary>
	/// Rewritten every frame, in edit mode too, so other colour changes to this widget don't
	/// persist.
	/// </summary>
	void LateUpdate () { mWidget.color = color; }
}
