/*
 * Shows one of two sprite names on this object's UISprite depending on isPressed, applying the
 * inspector value in Start and any later value through SetState.
 */
using UnityEngine;

public class StateButtonHandler : MonoBehaviour {

	public bool isPressed;
	public string pressedSpriteName;
	public string unpressedSpriteName;
	UISprite background;

	void Awake()
	{
		background = this.gameObject.GetComponent<UISprite>();
	}

	// Use this for initialization
	void Start () 
	{
		background.spriteName = isPressed ? pressedSpriteName : unpressedSpriteName;
	}

	public void SetState(bool isPressed)
	{
		this.isPressed = isPressed;
		background.spriteName = isPressed ? pressedSpriteName : unpressedSpriteName;
	}

}
