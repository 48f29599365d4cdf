using UnityEngine;

/// <summary>
/// NGUI does not currently support animating alpha by itself.
/// It's fairly easy to animate it via script, so this script
/// should serve as a quick and easy example of how to do so.
/// </summary>

[ExecuteInEditMode]
public class AnimatedAlpha : MonoBehaviour
{
	UIWidget mWidget;
	UIPanel mPanel;
	
	/// <summary>
	/// Goes to the widget, the panel, or both on this object; with neither it does nothing.
	/// </summary>
	[Range(0f, 1f)]
	public float alpha = 1f;

	/// <summary>
	/// Cache a reference to the panel.
	/// </summary>

	void OnEnable () 
	{ 
		mWidget = GetComponent<UIWidget>();
		mPanel = GetComponent<UIPanel>();
		LateUpdate(); 
	}

	/// <summary>
	/// Manually animate the alpha value of the target widget.
	/// </summary>

	void LateUpdate ()
	{
		// Rewritten every frame, so alpha set elsewhere on these does not persist.
		if (mWidget != null) mWidget.alpha = alpha;

		if (mPanel != null)
		{
			mPanel.alpha = alpha;
		}
	}
}
