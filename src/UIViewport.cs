using UnityEngine;

/// <summary>
/// Attaching this script to a camera will make it think that it has a different orthographicSize by matching it up with the target transform.
/// This script only handles camera setup. To make something stay within the camera's view, use the UIKeepWithinPanel script instead.
/// </summary>

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera; // The source camera
	public Transform topLeft; // The world position of the top-left corner of the viewport
	public Transform bottomRight; // The world position of the bottom-right corner of the viewport
	public float fullSize = 1f; // The full orthographic size of the camera if the viewport covered the entire screen

	private Camera mCam;

	void Start ()
	{
		mCam = camera;
		if (sourceCamera == null) sourceCamera = Camera.main;
	}

	void LateUpdate ()
	{
		if (topLeft != null && bottomRight != null)
		{
			Vector3 tl = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 br = sourceCamera.WorldToScreenPoint(bottomRight.position);

			// Screen points become normalized viewport coordinates with the origin at the
			// bottom-left. On a 1000x800 screen, tl (100,600) and br (500,200) give x 0.1, y 0.25,
			// width 0.4, height 0.5.
			Rect rect = new Rect(tl.x / Screen.width, br.y / Screen.height, (br.x - tl.x) / Screen.width, (tl.y - br.y) / Screen.height);
			// The size scales with the viewport's height fraction, so fullSize 1 at height 0.5
			// gives 0.5.
			float size = fullSize * rect.height;

			// Values are only written when they change.
			if (rect != mCam.rect) mCam.rect = rect;
			if (mCam.orthographicSize != size) mCam.orthographicSize = size;
		}
	}
}
