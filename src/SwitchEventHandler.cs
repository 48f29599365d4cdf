/*
 * Two-state switch on an NGUI sprite and button that swaps both sprite names and raises
 * StateChangedEvent on every SetActive call, even when the state is unchanged.
 */
using UnityEngine;

public class SwitchEventHandler : MonoBehaviour
{
	public delegate void StateChangedEventDelegate(bool state);

	public string OnSpriteName;
	public string OffSpriteName;

	private UISprite sprite;
	private UIButton button;
	private bool _active;

	public void SetActive(bool active)
	{
		_active = active;
		sprite.spriteName = active ? OnSpriteName : OffSpriteName;
		button.normalSprite = active ? OnSpriteName : OffSpriteName;
		if (StateChangedEvent != null) StateChangedEvent(active);
	}

	void Awake()
	{
		sprite = transform.GetComponent<UISprite>();
		button = transform.GetComponent<UIButton>();
	}

	void OnClick()
	{
		SetActive(!_active);
	}

	void OnDrag(Vector2 delta)
	{
		// Any drag without a rightward x component, including zero, turns the switch off.
		if (delta.x > 0)
			SetActive(true);
		else
			SetActive(false);
	}

	public event StateChangedEventDelegate StateChangedEvent;
}
