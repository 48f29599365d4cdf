/*
 * Runs the gift shop popup, where the player picks a gift and sends it to one profile's player, to
 * the whole table or to themselves. On a later enable the grid of GiftObject cells is rebuilt from
 * GiftsManager.GiftsInOrder when the ids or their order have changed; otherwise only the lock
 * state is refreshed. Tabs filter the cells through FilterGifts. Clicking a cell stores
 * currectSelectedGiftId and enables the action buttons, and each action checks level and funds
 * before calling SendGiftToSeats. Every two seconds of real time, Update asks for each cell's
 * image again.
 */
using System.Collections;
using System.Collections.Generic;
using TeenPatti.Gifts;
using TeenPatti.Network.Packets;
using TeenPatti.StaticData;
using UnityEngine;

public class GiftShopPopupView : PopupView
{
	/// <summary>
	/// Interval in seconds between calls to UpdateGiftImages.
	/// </summary>
	private const int GIFT_IMAGES_UPDATE_INTERVAL = 2;
	private const string FEATURED_TAB_NAME = "featured";
	private GameObject giftPrefab;
	private ButtonEventHandler button_back;
	private ButtonEventHandler button_sendGift;
	private ButtonEventHandler button_sendToTable;
	private ButtonEventHandler button_buyForMyself;
	private EventDispatcher eventDispatcher;
	private GameModel gameModel;
	private GameView gameView;
	private DataManager dataManager;
	private UITexture sprite_avatar;
	private UITexture sprite_item;
	private UILabel label_name;
	private UIScrollView scrollview;
	private UITable table_gifts;
	private UITable table;
	private List<GiftObject> giftObjects = new List<GiftObject>();
	/// <summary>
	/// The selected gift id, or 0 after Hide. The action handlers look it up in GiftsManager.Gifts.
	/// </summary>
	private int currectSelectedGiftId;
	/// <summary>
	/// The profile whose player gets "send gift". Null means no target, and Show then hides that
	/// part of the popup.
	/// </summary>
	private ProfileData currentProfileData;
	private bool hasBeenEnabledBefore;
	/// <summary>
	/// Real time after which Update next refreshes images. It starts at 0, so the first Update
	/// refreshes at once.
	/// </summary>
	private float timeToUpdateGiftImages;
	private NGUITabSelector tabSelector;
		
	protected override void Awake()
	{
		base.Awake();
		giftPrefab		= Resources.Load("Game/Gifts/Group_Gift") as GameObject;
		eventDispatcher	= GameObject.Find("EventDispatcher").GetComponent<EventDispatcher>();
		gameModel		= GameObject.Find("GameModel").GetComponent<GameModel>();
		gameView		= GameObject.Find("GameView").GetComponent<GameView>();
		dataManager		= FindObjectOfType<DataManager>();
		label_name		= transform.FindChild("Group_Player/Label_PlayerName").GetComponent<UILabel>();
		sprite_avatar	= transform.FindChild("Group_Player/Sprite_Avatar").GetComponent<UITexture>();
		sprite_item		= transform.FindChild("Group_Player/Sprite_Item").GetComponent<UITexture>();
		button_back		= transform.FindChild("Button_Back").GetComponent<ButtonEventHandler>();
		button_sendGift	= transform.FindChild("Button_SendGift").GetComponent<ButtonEventHandler>();
		button_sendToTable = transform.FindChild("Button_SendToTable").GetComponent<ButtonEventHandler>();
		button_buyForMyself = transform.FindChild("Button_BuyForMyself").GetComponent<ButtonEventHandler>();
		scrollview		= transform.FindChild("ScrollView").GetComponent<UIScrollView>();
		table_gifts		= transform.FindChild("ScrollView/Table").GetComponent<UITable>();
		table			= scrollview.transform.FindChild("Table").GetComponent<UITable>();
		tabSelector 	= transform.FindChild("Group_TabSelector").GetComponent<NGUITabSelector>();
		gameView.RemoveCameraFromScreen(gameObject);
	}

	private void OnEnable()
	{
		// The first enable is skipped. Later enables rebuild only when the catalogue has changed;
		// otherwise only lock state is refreshed.
		if (hasBeenEnabledBefore)
		{
			if (GiftsChanged())
			{
				PopulateGifts();
			}
			else
			{
				RefreshGifts();
			}
		}
		hasBeenEnabledBefore = true;
	}

	private bool GiftsChanged()
	{
		// Compares ids position by position. With catalogue [3,5] and cells [3,5,7], the loop ends
		// with i = 2 and returns 2 != 3, which is true. A change in order alone also counts as a
		// change.
		int i = 0;
		foreach (var gift in dataManager.GiftsManager.GiftsInOrder)
		{
			if (i >= giftObjects.Count || giftObjects[i].Id != gift.Id)
			{
				return true;
			}
			i++;
		}
		return i != giftObjects.Count;
	}

	private IEnumerator RemoveAllGiftsCo()
	{
		for (int i = 0; i < giftObjects.Count; i++)
		{
			Destroy(giftObjects[i].GameObject);
		}
		giftObjects.Clear();
		// The wait lets the deferred Destroy calls finish before PopulateGiftsCo adds new cells to
		// the table.
		yield return new WaitForFixedUpdate();
	}
	
	private void PopulateGifts()
	{
		GameModel.instance.StartCoroutine(PopulateGiftsCo());
	}
	
	private IEnumerator PopulateGiftsCo()
	{
		// Waits for the old cells to be removed, so new cells never sit beside ones that are still
		// being destroyed.
		yield return GameModel.instance.StartCoroutine(RemoveAllGiftsCo());

		foreach (var gift in dataManager.GiftsManager.GiftsInOrder)
		{
			var giftGo = NGUITools.AddChild(table.gameObject, giftPrefab);
			giftGo.transform.localScale = Vector3.one;
			// Each button gets its own HackGiftButtons, which holds that gift's id, so a click
			// selects the gift the cell was built for.
			giftGo.GetComponentInChildren<ButtonEventHandler>().Clicked += new HackGiftButtons(this, gift.Id).OnButtonClicked;
		
			var newGift = new GiftObject(gift, giftGo);

			// The texture may arrive later, and UpdateGiftImages asks for it again every two
			// seconds.
			dataManager.GiftsManager.GetGiftImageById(gift.Id, texture => { newGift.Sprite_Gift.mainTexture = texture; });

			// An unlocked cell gets new price text and an outline colour for its currency. A
			// locked cell shows the level it needs, hides its price and keeps the price text set
			// by the GiftObject constructor.
			if (gift.RequiredLevel <= gameModel.ThisPlayer.Level)
			{
				newGift.Group_Locked.SetActive(false);
				newGift.Label_Price.text = string.Format("{0}{1}", newGift.Gift.CostType == CostType.CHIPS ? "[-Chip-]" : "[-Gold-]", newGift.Gift.Cost);
				newGift.Label_Price.effectColor = newGift.Gift.CostType == CostType.CHIPS ? NGUIHelper.RbgColorNormalised(40, 63, 174) : NGUIHelper.RbgColorNormalised(163, 131, 73);
			}
			else
			{
				newGift.Label_LockedLevel.text = string.Format("Level {0:n0}", gift.RequiredLevel);
				newGift.Label_Price.gameObject.SetActive(false);
			}
			
			giftObjects.Add(newGift);
		}
		// Show selected the featured tab before these gifts were made; they take its filter now.
		tabSelector.SelectTab(FEATURED_TAB_NAME);

		yield return new WaitForFixedUpdate();
		// The extra fixed-update wait lets the tab filter switch cells on and off before the
		// scroll view and table are repositioned.
		ResetScrollviewPos();
	}

	private void ResetScrollviewPos()
	{
		StartCoroutine(ResetScrollviewPosCo());
	}
	
	private IEnumerator ResetScrollviewPosCo()
	{
		// The scroll view is reset and the table laid out on separate fixed updates, after
		// activation changes have taken effect.
		yield return new WaitForFixedUpdate();
		scrollview.ResetPosition();
		yield return new WaitForFixedUpdate();
		table_gifts.Reposition();
	}
	
	public void FilterGifts(bool showFeatured, GiftCategory category)
	{
		// Featured mode shows cells whose gift is Featured and ignores category; otherwise a cell
		// shows only if its category matches. The null check skips cells whose GameObject has been
		// destroyed.
		for (var i = 0; i < giftObjects.Count; i++)
		{
			if (showFeatured)
			{
				if (giftObjects[i].GameObject != null)
				{
					giftObjects[i].GameObject.SetActive(giftObjects[i].Gift.Featured);
				}
			}
			else
			{
				if (giftObjects[i].GameObject != null)
				{
					giftObjects[i].GameObject.SetActive(giftObjects[i].Gift.GiftCategory == category);
				}
			}
		}
		ResetScrollviewPos();
	}
	
	/// <summary>
	/// Only unlocks cells whose level has now been reached. It never locks a cell again, and it
	/// does not rewrite the price text.
	/// </summary>
	private void RefreshGifts()
	{
		for (var i = 0; i < giftObjects.Count; i++)
		{
			if (giftObjects[i].Gift.RequiredLevel <= gameModel.ThisPlayer.Level)
			{
				giftObjects[i].Group_Locked.SetActive(false);
				giftObjects[i].Label_Price.gameObject.SetActive(true);
			}
		}
		ResetScrollviewPos();
	}

	private void ClickedGiftWithId(int id)
	{
		// Id 0 is passed by Hide, which then deselects every cell unless a gift has id 0.
		currectSelectedGiftId = id;
		for (int i = 0; i < giftObjects.Count; i++)
		{
			if (giftObjects[i].Id == id)
			{
				giftObjects[i].Select();
			}
			else
			{
				giftObjects[i].Deselect();
			}
		}
		
		// These lines enable the three action buttons and make them white. Show disables and greys
		// them again.
		button_sendGift.collider.enabled = true;
		button_sendToTable.collider.enabled = true;
		button_buyForMyself.collider.enabled = true;
		button_sendGift.GetComponent<UISprite>().color = Color.white;
		button_sendToTable.GetComponent<UISprite>().color = Color.white;
		button_buyForMyself.GetComponent<UISprite>().color = Color.white;
	}
		
	private void Start()
	{
		button_back.Clicked += Hide;
		// The target's seat comes from the table by the profile's UniqueId, and the cost type
		// decides whether chips or gold are compared to the cost. The level check comes first, so
		// a player who is too low never gets a funds error.
		button_sendGift.Clicked += () => {
			var giftId	= currectSelectedGiftId;
			var giftData= dataManager.GiftsManager.Gifts[currectSelectedGiftId];
			var giftCost= giftData.Cost;

			if (gameModel.ThisPlayer.Level < giftData.RequiredLevel)
			{
				gameView.ShowGenericError("Level too Low", "Sorry, you don't have the required level to purchase this gift");
			}
			else if ((giftData.CostType == CostType.CHIPS && gameModel.ThisPlayer.PlayerInfo.chips >= giftCost)||
				(giftData.CostType == CostType.GOLD && gameModel.ThisPlayer.Gold >= giftCost))
			{
				eventDispatcher.SendGiftToSeats(giftId, new []{ gameModel.Table.GetPlayerByUniqueId(currentProfileData.UniqueId).SeatId});
				Hide();
				gameView.HideProfilePopup();
			}
			else
			{
				gameView.ShowGenericErrorFor("Insufficient Funds!", string.Format("Sorry, you don't have enough {0} to send the gift.", giftData.CostType == CostType.CHIPS ? "chips" : "gold"));
			}
		};

		// Same checks as send gift, but the only seat is the player's own.
		button_buyForMyself.Clicked += () => {
			var giftId	= currectSelectedGiftId;
			var giftData= dataManager.GiftsManager.Gifts[currectSelectedGiftId];
			var giftCost= giftData.Cost;

			if (gameModel.ThisPlayer.Level < giftData.RequiredLevel)
			{
				gameView.ShowGenericError("Level too Low", "Sorry, you don't have the required level to purchase this gift");
			}
			else if ((giftData.CostType == CostType.CHIPS && gameModel.ThisPlayer.PlayerInfo.chips >= giftCost)||
				(giftData.CostType == CostType.GOLD && gameModel.ThisPlayer.Gold >= giftCost))
			{
				eventDispatcher.SendGiftToSeats(giftId, new []{ gameModel.ThisPlayer.SeatId });
				Hide();
				gameView.HideProfilePopup();
			}
			else
			{
				gameView.ShowGenericErrorFor("Insufficient Funds!", string.Format("Sorry, you don't have enough {0} to send the gift.", giftData.CostType == CostType.CHIPS ? "chips" : "gold"));
			}
		};

		button_sendToTable.Clicked += () => {
			var giftId	= currectSelectedGiftId;
			var giftData= dataManager.GiftsManager.Gifts[currectSelectedGiftId];
			// The cost is multiplied by every player at the table, including this player. A
			// 50-chip gift with 4 seated players needs 200 chips and sends to all four seats.
			var giftCost= giftData.Cost * gameModel.Table.Players.Count;
			var seatIds = new List<byte>();
			foreach (var player in gameModel.Table.Players)
			{
				seatIds.Add(player.SeatId);
			}

			if (gameModel.ThisPlayer.Level < giftData.RequiredLevel)
			{
				gameView.ShowGenericError("Level too Low", "Sorry, you don't have the required level to purchase this gift");
			}
			else if ((giftData.CostType == CostType.CHIPS && gameModel.ThisPlayer.PlayerInfo.chips >= giftCost)||
				(giftData.CostType == CostType.GOLD && gameModel.ThisPlayer.Gold >= giftCost))
			{
				eventDispatcher.SendGiftToSeats(giftId, seatIds.ToArray());
				Hide();
				gameView.HideProfilePopup();
			}
			else
			{
				gameView.ShowGenericErrorFor("Insufficient Funds!", string.Format("Sorry, you don't have enough {0} to send the gift.", giftData.CostType == CostType.CHIPS ? "chips" : "gold"));
			}
		};
	}

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Hide();
		}

		// realtimeSinceStartup ignores time scale, so the refresh keeps its pace even when game
		// time is slowed or paused.
		if (timeToUpdateGiftImages < Time.realtimeSinceStartup)
		{
			timeToUpdateGiftImages = Time.realtimeSinceStartup + GIFT_IMAGES_UPDATE_INTERVAL;
			UpdateGiftImages();
		}
	}

	private void UpdateGiftImages()
	{
		foreach (var giftObject in giftObjects)
		{
			// The loop variable is copied, so each callback writes to its own cell's texture.
			var go = giftObject;
			dataManager.GiftsManager.GetGiftImageById(giftObject.Gift.Id, texture => { go.Sprite_Gift.mainTexture = texture; });
		}
	}
	
	public void Show(ProfileData profileData)
	{
		currentProfileData = profileData;

		// With no profile there is no target, so send gift and the target's name, avatar and held
		// item are hidden. The table and self purchase buttons stay.
		if (currentProfileData == null)
		{
			button_sendGift.gameObject.SetActive(false);
			label_name.gameObject.SetActive(false);
			sprite_avatar.gameObject.SetActive(false);
			sprite_item.gameObject.SetActive(false);
		}
		else
		{
			label_name.text = profileData.DisplayName;
			label_name.gameObject.SetActive(true);
			dataManager.AvatarManager.GetAvatarImageById(profileData.AvatarId, true, texture => { sprite_avatar.mainTexture = texture; });
			sprite_avatar.gameObject.SetActive(true);
			// A GiftId of 0 or below means the profile holds no gift. Otherwise the texture is
			// loaded by name from Resources, not through AssetBundleManager.
			if (profileData.GiftId > 0)
			{
				sprite_item.mainTexture = ResourceManager.LoadGiftFromResources(dataManager.GiftsManager.Gifts[profileData.GiftId].TextureName);
				sprite_item.gameObject.SetActive(true);
			}
			else
			{
				sprite_item.gameObject.SetActive(false);
			}
			button_sendGift.gameObject.SetActive(true);
		}

		Show();
		// Every showing starts with no usable action until a gift is clicked, even though Hide's
		// ClickedGiftWithId(0) enabled them.
		button_sendGift.collider.enabled = false;
		button_sendToTable.collider.enabled = false;
		button_buyForMyself.collider.enabled = false;
		button_sendGift.GetComponent<UISprite>().color = Color.grey;
		button_sendToTable.GetComponent<UISprite>().color = Color.grey;
		button_buyForMyself.GetComponent<UISprite>().color = Color.grey;
		// Selecting the featured tab applies its filter to the cells that exist now.
		tabSelector.SelectTab(FEATURED_TAB_NAME);
	}

	public override void Hide()
	{
		// Clears the selection and deselects every cell before hiding, so the next showing starts
		// with nothing selected.
		ClickedGiftWithId(0);
		base.Hide();
	}

	/// <summary>
	/// Binds one gift id to a click handler so the button's parameterless Clicked event can call
	/// ClickedGiftWithId with it.
	/// </summary>
	class HackGiftButtons
	{
		private readonly int giftId;
		private readonly GiftShopPopupView parent;
		
		public HackGiftButtons(GiftShopPopupView parent, int giftId)
		{
			this.parent = parent;
			this.giftId = giftId;
		}

		public void OnButtonClicked()
		{
			parent.ClickedGiftWithId(giftId);
		}
	}
	
	/// <summary>
	/// Links a catalogue entry to its grid cell and the child widgets found by path in the
	/// Group_Gift prefab.
	/// </summary>
	private class GiftObject
	{
		public GameObject GameObject;
		/// <summary>
		/// A copy of Gift.Id, used by GiftsChanged and ClickedGiftWithId.
		/// </summary>
		public int Id;
		public GiftTemplatePacketData Gift;
		public UISprite Sprite_Selected;
		public UILabel Label_Price;
		public UITexture Sprite_Gift;
		public UILabel Label_LockedLevel;
		public GameObject Group_Locked;
		
		public GiftObject(GiftTemplatePacketData gift, GameObject giftGo)
		{
			GameObject = giftGo;
			Gift = gift;
			Sprite_Gift = giftGo.transform.FindChild("Sprite_Item").GetComponent<UITexture>();
			Sprite_Selected = giftGo.transform.FindChild("Sprite_Selected").GetComponent<UISprite>();
			Label_Price = giftGo.transform.FindChild("Label_Price").GetComponent<UILabel>();
			Group_Locked = giftGo.transform.FindChild("Group_Locked").gameObject;
			Label_LockedLevel = giftGo.transform.FindChild("Group_Locked/Label_LockedLevel").GetComponent<UILabel>();
			// This default price text uses thousands separators. PopulateGiftsCo replaces it for
			// unlocked gifts.
			Label_Price.text = string.Format("{0}{1:n0}", gift.CostType == CostType.CHIPS ? "[-Chip-] " : "[-Gold-]", gift.Cost);
			Id = gift.Id;
		}

		public void Select()
		{
			if (Sprite_Selected != null)
			{
				Sprite_Selected.gameObject.SetActive(true);
			}
		}

		public void Deselect()
		{
			if (Sprite_Selected != null)
			{
				Sprite_Selected.gameObject.SetActive(false);
			}
		}
	}
}
