/*
 * Shows a popup described by a GenericPopupInfo: a background image, a close button and one
 * generated button per entry in its buttons array. Show hands the work to a coroutine, which
 * destroys the previous showing's buttons, waits one fixed update, sizes the background, builds
 * the new buttons from a prefab and then shows the popup. A generated button runs the client
 * action named by its link and then hides the popup, while the close button and Escape only hide
 * it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TeenPatti.Network.Packets;

public class GenericPopupView : PopupView
{
	/// <summary>
	/// Holds the buttons built for the current showing, so the next ShowCo can destroy and clear
	/// them before it builds a new set.
	/// </summary>
	private List<GameObject> currentButtons	= new List<GameObject>();
	
	private GameView gameView;
	private GameObject prefab_button;
	private ButtonEventHandler button_close;
	private UILabel label_title;
	private UILabel label_body;
	private UITexture sprite_imageBg;

	
	protected override void Awake()
	{
		base.Awake();
		gameView	= FindObjectOfType<GameView>();
		prefab_button = Resources.Load("Game/GenericPopup/Button_Template") as GameObject;
		sprite_imageBg = transform.FindChild("Sprite_ImageBg").GetComponent<UITexture>();
		button_close = transform.FindChild("Sprite_ImageBg/Button_CloseTemplate").GetComponent<ButtonEventHandler>();
		button_close.Clicked += () => { Hide(); };
		gameView.RemoveCameraFromScreen(gameObject);
	}

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Hide();
		}
	}
	
	public void Show(GenericPopupInfo popup, Texture bgImage)
	{
		// The coroutine runs on GameModel.instance, not on this component, so starting it does not
		// depend on this popup's GameObject being active.
		GameModel.instance.StartCoroutine(ShowCo(popup, bgImage));
	}
	
	private IEnumerator ShowCo(GenericPopupInfo popup, Texture bgImage)
	{
		foreach (var go in currentButtons)
		{
			Destroy(go);
		}
		currentButtons.Clear();

		// Unity finishes Destroy calls at the end of the frame, so this wait lets the old buttons
		// go before the new ones are added.
		yield return new WaitForFixedUpdate();

		sprite_imageBg.mainTexture = bgImage;
		sprite_imageBg.MakePixelPerfect();

		// The image is drawn at half its native pixel size, so a 600x400 texture becomes a 300x200
		// sprite.
		sprite_imageBg.width /= 2;
		sprite_imageBg.height /= 2;

		button_close.transform.localPosition = new Vector3(200, 120, 0);

		CreateButtons(popup.buttons);

		Show();
	}

	private void CreateButtons(GenericPopupButton[] buttons)
	{
		foreach (var popupButton in buttons)
		{
			currentButtons.Add(CreateButton(popupButton));
		}
	}

	private GameObject CreateButton(GenericPopupButton button)
	{
		var buttonGo = Instantiate(prefab_button) as GameObject;
		buttonGo.transform.parent = transform;
		buttonGo.transform.localScale = Vector3.one;

		var buttonEventHandler = buttonGo.AddComponent<ButtonEventHandler>();
		buttonEventHandler.Clicked += () => {
			gameView.GetClientAction(button.link)();
			Hide();
		};

		var uiButton = buttonGo.GetComponent<UIButton>() as UIButton;
		var sprite = buttonGo.GetComponent<UISprite>() as UISprite;
		var label = buttonGo.transform.FindChild("Label_Text").GetComponent<UILabel>() as UILabel;

		sprite.width = (int) button.width;
		sprite.height = (int) button.height;

		// The colour is read as packed 32-bit RGBA with alpha in the lowest byte, so 0x11223344
		// gives alpha 0x44, blue 0x33, green 0x22 and red 0x11. Each shift writes back into
		// button.backgroundColor, so afterwards that field holds only the red byte.
		var alpha = button.backgroundColor % 256 & 255;
		button.backgroundColor = button.backgroundColor >> 8;
		var blue = button.backgroundColor % 256 & 255;
		button.backgroundColor = button.backgroundColor >> 8;
		var green = button.backgroundColor % 256 & 255;
		button.backgroundColor = button.backgroundColor >> 8;
		var red = button.backgroundColor % 256 & 255;
		uiButton.defaultColor = new Color(red / 255.0f, green / 255.0f, blue / 255.0f, alpha / 255.0f);
		// Hover and pressed take the default colour, so the button keeps the same tint in every
		// state.
		uiButton.hover = uiButton.defaultColor;
		uiButton.pressed = uiButton.defaultColor;

		sprite.transform.localPosition = new Vector3(button.offsetX, button.offsetY, 0);
		label.text = button.text;

		// Text colour is unpacked the same way, and textColor is also left holding only its red
		// byte.
		alpha = button.textColor % 256 & 255;
		button.textColor = button.textColor >> 8;
		blue = button.textColor % 256 & 255;
		button.textColor = button.textColor >> 8;
		green = button.textColor % 256 & 255;
		button.textColor = button.textColor >> 8;
		red = button.textColor % 256 & 255;

		label.color = new Color(red / 255.0f, green / 255.0f, blue / 255.0f, alpha / 255.0f);

		return buttonGo;
	}

	public override void Hide()
	{
		base.Hide();
	}
}
