/*
 * Holds the UI parts of one purchasable product entry. Awake fills the hidden fields from fixed
 * child paths, so the prefab must contain every named child.
 */
using UnityEngine;

public class IAPProductMono : MonoBehaviour {

	/// <summary>
	/// The ID of the product
	/// </summary>
	public string ProductId;

	/// <summary>
	/// These fields are hidden from the Inspector because Awake always assigns them from the
	/// hierarchy, which would overwrite any value set in the editor.
	/// </summary>
	[HideInInspector]
	public ButtonEventHandler Button_buy;

	[HideInInspector]
	public UILabel Label_cost;

	[HideInInspector]
	public UISprite Sprite_bestSeller;

	[HideInInspector]
	public UISprite Sprite_sale;

	[HideInInspector]
	public UISprite Sprite_vipBadge;

	[HideInInspector]
	public UILabel Label_totalChips;

	[HideInInspector]
	public UILabel Label_bonus;

	[HideInInspector]
	public UILabel Label_baseCount;

	/// <summary>
	/// Gets or sets whether this product is currently in use.
	/// </summary>
	[HideInInspector]
	public bool IsInUse;

	void Awake()
	{
		Button_buy = transform.FindChild ("Button_Buy").GetComponent<ButtonEventHandler> ();
		// The cost label is a child of the buy button, not of the entry itself.
		Label_cost = transform.FindChild ("Button_Buy/Label_Cost").GetComponent<UILabel> ();
		Sprite_bestSeller = transform.FindChild ("Sprite_BestSeller").GetComponent<UISprite> ();
		Sprite_sale = transform.FindChild ("Sprite_Sale").GetComponent<UISprite> ();
		Sprite_vipBadge = transform.FindChild ("Sprite_VipBadge").GetComponent<UISprite> ();
		Label_totalChips = transform.FindChild ("Label_TotalChips").GetComponent<UILabel> ();
		Label_bonus = transform.FindChild ("Label_Bonus").GetComponent<UILabel>();
		Label_baseCount = transform.FindChild ("Label_BaseCount").GetComponent<UILabel>();
	}
}
