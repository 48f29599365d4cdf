/*
 * Makes an NGUI button act as one tab. On Awake it records the button's normal sprite and label
 * colors as the unselected look, forwards clicks as its Name through OnClicked, and registers with
 * the NGUITabSelector on its parent. That selector later calls Select and Unselect to swap between
 * the two looks.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
[RequireComponent(typeof(ButtonEventHandler))]
[RequireComponent(typeof(UIButton))]
[RequireComponent(typeof(UISprite))]


public class NGUITab : MonoBehaviour {

	public string Name;
	public string SelectedSpriteName;

	public System.Action<string> OnClicked;

	public Color SelectedFontColor = Color.white;
	public Color SelectedEffectColor = Color.white;
	
	private ButtonEventHandler buttonEvent;
	private string UnselectedSpriteName;
	
	private Color UnselectedFontColor;
	private Color UnselectedEffectColor;
	
	private UIButton button;
	private UILabel label;
	
	private bool isSelected = false;
	
	
	public bool IsSelected {
		get { return isSelected; }
	}
	
	
	
	private void Awake() {
		
		button = GetComponent<UIButton>();
		label = button.transform.GetComponentInChildren<UILabel>();
		
		UnselectedSpriteName = button.normalSprite;
		
		UnselectedFontColor = label.color;
		UnselectedEffectColor = label.effectColor;
		
		buttonEvent = GetComponent<ButtonEventHandler>();
		// Subscribers receive the tab's Name, which is also its key in the selector's dictionary,
		// so names must differ among sibling tabs or registration fails on the duplicate key.
		buttonEvent.Clicked += () => {
			if(OnClicked != null) OnClicked(this.Name);
		};
		
		button.normalSprite = UnselectedSpriteName;
		label.color = UnselectedFontColor;
		label.effectColor = UnselectedEffectColor;
		
		
		transform.parent.GetComponent<NGUITabSelector>().RegisterTab(this);
		

	}

	public void Unselect() {
		button.normalSprite = UnselectedSpriteName;
	
		label.color = UnselectedFontColor;
		label.effectColor = UnselectedEffectColor;
		
		isSelected = false;
	}
	
	public void Select() {
	
		button.normalSprite = SelectedSpriteName;
		label.color = SelectedFontColor;
		label.effectColor = SelectedEffectColor;	

		isSelected = true;
	}

}
