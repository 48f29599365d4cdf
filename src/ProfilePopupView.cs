/*
 * A popup that shows one player's profile. Show subscribes OnProfileUpdate to the dispatcher's
 * ProfileEvent, hides the content behind a loading circle and requests the profile by id. When the
 * event fires, OnProfileUpdate fills the labels, level bar, avatar, Facebook photo and biggest
 * hand, then reveals the content. Hide, reached also through the close button and Escape, removes
 * the subscription. A reduced copy of the profile in currentProfileData backs the gift, report and
 * block buttons.
 */
using System;
using System.Globalization;
using UnityEngine;
using BranoVex.Util;
using TeenPatti.Network.Packets;

public class ProfilePopupView : PopupView {
	private ButtonEventHandler closeButton;
	private ButtonEventHandler editButton;
	private ButtonEventHandler sendGiftButton;
	private ButtonEventHandler button_reportAbuse;
	private ButtonEventHandler button_block;
	
	private EventDispatcher eventDispatcher;
	private UILabel playerSinceLabel;
	private UILabel handsWonLabel;
	private UILabel largestPotLabel;
	private UILabel highestChipLabel;
	private UILabel nameLabel;
	private UILabel nickNameLabel;
	private UILabel label_level;
	private UILabel label_levelName;
	private CardView biggestHandCards;
	private UITexture avatar;
	private UITexture profileImage;
	private GameModel gameModel;
	private GameView gameView;
	private DataManager dataManager;
	private GameObject labels;
	private GameObject values;
	private GameObject loadingCircle;
	private Texture defaultJungleTexture;
	private GameObject profileImageLoader;
	private GameObject vipBadge;
	private GameObject group_playerMoney;
	
	private UITexture progressBar_level;
	private UILabel label_chips;
	private UILabel label_gold;
	private UILabel label_block;
	private UILabel label_Id;
	
	private long _currentProfileId;
	/// <summary>
	/// Holds name, avatar, gift, id, experience and the blocked flag of the profile last shown; it
	/// stays null until the first profile arrives, and the button handlers in Start read it.
	/// </summary>
	private ProfileData currentProfileData;
	
	public ProfilePopupView() {
	}
	
	protected override void Awake() {
		base.Awake();
		dataManager = FindObjectOfType<DataManager>();
		defaultJungleTexture = ((Texture)Resources.Load("CallezaImage"));
		eventDispatcher = GameObject.Find("EventDispatcher").GetComponent<EventDispatcher>();
		profileImageLoader = GameObject.Find("ProfilePopupImageLoader").gameObject;
		playerSinceLabel = GameObject.Find("ProfilePlayerSinceLabel").GetComponent<UILabel>();
		handsWonLabel = GameObject.Find("ProfileHandsWonLabel").GetComponent<UILabel>();
		largestPotLabel = GameObject.Find("ProfileLargestPotLabel").GetComponent<UILabel>();
		highestChipLabel = GameObject.Find("ProfileHighestChipLabel").GetComponent<UILabel>();
		nameLabel = GameObject.Find("ProfileNameLabel").GetComponent<UILabel>();
		nickNameLabel = GameObject.Find("ProfileNickNameLabel").GetComponent<UILabel>();
		avatar = GameObject.Find("ProfileAvatar").GetComponent<UITexture>();
		profileImage = GameObject.Find("ProfileImage").GetComponent<UITexture>();
		// Gives this texture its own instance of the masked shader's material, into which
		// GetFacebookProfileImage later writes the photo and its alpha mask.
		profileImage.material = new Material(Shader.Find("Unlit/Transparent Colored with mask"));
		gameModel = GameObject.Find("GameModel").GetComponent<GameModel>();
		gameView = GameObject.Find("GameView").GetComponent<GameView>();
		vipBadge = GameObject.Find("ProfileVipBadge").gameObject;
		biggestHandCards = GameObject.Find("BiggestHandCards").GetComponent<CardView>();
		group_playerMoney = transform.FindChild("Group_ThisPlayer").gameObject;
		progressBar_level = transform.FindChild("ProfileValues/Sprite_LevelProgressBg/Sprite_LevelProgressFg").GetComponent<UITexture>();
		label_level = transform.FindChild("ProfileValues/Sprite_LevelProgressBg/ProfileLevelLabel").GetComponent<UILabel>();
		label_levelName = transform.FindChild("ProfileValues/Sprite_LevelProgressBg/ProfileLevelNameLabel").GetComponent<UILabel>();
		label_chips = transform.FindChild("Group_ThisPlayer/Sprite_ChipsBg/Label_Chips").GetComponent<UILabel>();
		label_gold = transform.FindChild("Group_ThisPlayer/Sprite_GoldBg/Label_Gold").GetComponent<UILabel>();
		label_block = transform.FindChild("Button_Block/Label_Block").GetComponent<UILabel>();
		button_block = transform.FindChild("Button_Block").GetComponent<ButtonEventHandler>();
		label_Id = transform.FindChild("Label_Id").GetComponent<UILabel>();
		closeButton = transform.FindChild("ProfilePopupCloseButton").GetComponent<ButtonEventHandler>();
		editButton = transform.FindChild("Button_Edit").GetComponent<ButtonEventHandler>();
		sendGiftButton = transform.FindChild("Button_SendGift").GetComponent<ButtonEventHandler>();
		button_reportAbuse = transform.FindChild("Button_ReportAbuse").GetComponent<ButtonEventHandler>();
		values = GameObject.Find("ProfileValues");
		labels = GameObject.Find("ProfileLabels");
		loadingCircle = GameObject.Find("ProfileLoadingCircle");
		gameView.RemoveCameraFromScreen(base.gameObject);
	}
	
	private void Start() {
		closeButton.Clicked += Hide;
		editButton.Clicked += () => {
			Hide();
			gameView.ShowAvatarSelectPopup();
		};
		sendGiftButton.Clicked += () => gameView.ShowGiftShop(currentProfileData);
		button_reportAbuse.Clicked += () => eventDispatcher.ReportAbuse(currentProfileData.UniqueId);
		// The request is sent according to the current flag; the flag is then flipped locally
		// without waiting for a reply, and the label is refreshed from the new value.
		button_block.Clicked += () => {
			if (currentProfileData.IsBlocked) {
				eventDispatcher.UnblockPlayer(currentProfileData.UniqueId);
			} else {
				eventDispatcher.BlockPlayer(currentProfileData.UniqueId);
			}
			currentProfileData.IsBlocked = !currentProfileData.IsBlocked;
			UpdateBlockedButton();
		};
	}

	private void Update() {
		if (Input.GetKeyDown(KeyCode.Escape)) {
			Hide();
		}
	}
	
	/// <summary>
	/// Runs for every ProfileEvent that arrives while subscribed, that is, between Show and Hide.
	/// </summary>
	private void OnProfileUpdate(ProfileData profile) {
		base.gameObject.SetActive(true);
		bool isThisPlayer = profile.UniqueId == gameModel.ThisPlayer.PlayerInfo.uniqueId;
		// The five-argument constructor has no blocked parameter, so IsBlocked is copied on the
		// next line; UpdateBlockedButton and the block button depend on it.
		currentProfileData = new ProfileData(profile.DisplayName, profile.AvatarId, profile.GiftId, profile.UniqueId, profile.Experience);
		currentProfileData.IsBlocked = profile.IsBlocked;
		// Buttons are only switched on here. Show has already switched them off through
		// ShowInternals(false), so no state carries over from a previously shown profile.
		if (isThisPlayer) {
			editButton.gameObject.SetActive(true);
			group_playerMoney.gameObject.SetActive(true);
			label_chips.text = NumberUtil.FormatChips(gameModel.ThisPlayer.PlayerInfo.chips);
			// The "#,0" format groups thousands without decimals, so 12345 shows as 12,345 in an
			// English culture.
			label_gold.text = gameModel.ThisPlayer.Gold.ToString("#,0");
			if (GameScreenView.IsInGameScreen) {
				sendGiftButton.gameObject.SetActive(true);
			}
		} else {
			if (GameScreenView.IsInGameScreen) {
				sendGiftButton.gameObject.SetActive(true);
				button_reportAbuse.gameObject.SetActive(true);
			}
			UpdateBlockedButton();
		}
		label_Id.text = string.Format("ID: {0}", profile.UniqueId);
		// Requires RegDate in M/d/yyyy form, as the full ProfileData constructor produces it; the
		// date is then shown day first as dd/MM/yyyy.
		DateTime dateTime = DateTime.ParseExact(profile.RegDate, "M/d/yyyy", CultureInfo.InvariantCulture);
		playerSinceLabel.text = string.Format("{0:dd/MM/yyyy}", dateTime);
		// Shows pots won over games played, for example 1,234/5,678.
		handsWonLabel.text = string.Format("{0:N0}/{1:N0}", profile.PlayerStats.potsWon, profile.PlayerStats.gamesPlayed);
		// A value of -1 shows as Not Shown for other players. On the player's own profile it is
		// formatted as is, giving -1 Chips.
		largestPotLabel.text = ((profile.PlayerStats.biggestPotWon == -1L)&&(!isThisPlayer)) ? "Not Shown" : string.Format("{0:N0} Chips", profile.PlayerStats.biggestPotWon);
		highestChipLabel.text = ((profile.BiggestChipsLevel == -1L)&&(!isThisPlayer)) ? "Not Shown" : string.Format("{0:N0} Chips", profile.BiggestChipsLevel);
		nameLabel.text = profile.DisplayName;
		nickNameLabel.text = string.Format("\"{0}\"", dataManager.AvatarManager.GetAvatarNicknameById(profile.AvatarId));
		// Reads currentProfileData, so it has to run after that field is replaced above.
		UpdateLevelInfo();
		vipBadge.SetActive(profile.HasVipBadge);
		// The avatar texture is assigned whenever the callback delivers it, possibly after the
		// popup is already revealed.
		dataManager.AvatarManager.GetAvatarImageById(profile.AvatarId, true, texture => { avatar.mainTexture = texture; });
		GetFacebookProfileImage(profile.FbId);
		UpdateBiggestHandGroup(profile);
		_currentProfileId = profile.UniqueId;
		// With true, only the shared content is revealed and the loading circle hidden; the
		// per-profile button, badge and wallet states set above are left as they are.
		ShowInternals(true);
	}

	/// <summary>
	/// The level number from GetLevelByExp is used directly as the index into Levels, and the bar
	/// fill comes from LevelCompletion for the same experience.
	/// </summary>
	private void UpdateLevelInfo() {
		long experience = currentProfileData.Experience;
		int level = dataManager.LevelUpManager.GetLevelByExp(experience);
		label_level.text = string.Format("Level {0}", level);
		label_levelName.text = string.Format("{0}", dataManager.LevelUpManager.Levels[level].Name);
		progressBar_level.fillAmount = dataManager.LevelUpManager.LevelCompletion(experience);	
	}

	private void UpdateBlockedButton() {
		if (currentProfileData.IsBlocked) {
			label_block.text = "Unblock";
		}
		else {
			label_block.text = "Block";
		}
	}
	
	/// <summary>
	/// Shows the loader and hides the photo until the callback runs. The callback applies the photo
	/// as _MainTex and the helper's photoMask as _AlphaTex on the masked material, then swaps the
	/// loader for the image.
	/// </summary>
	public void GetFacebookProfileImage(long id) {
		profileImageLoader.SetActive(true);
		profileImage.gameObject.SetActive(false);
		FacebookHelper.instance.GetFacebookProfileImage(id, tex => {
			profileImage.mainTexture = tex;
			profileImage.material.SetTexture("_MainTex", tex);
			profileImage.material.SetTexture("_AlphaTex", FacebookHelper.instance.photoMask);
			profileImageLoader.SetActive(false);
			profileImage.gameObject.SetActive(true);
		});
	}

	private void UpdateBiggestHandGroup(ProfileData profile) {
		// The biggest hand is shown only when at least one game has been played; otherwise the
		// card group is hidden.
		if (profile.PlayerStats.gamesPlayed > 0) {
			biggestHandCards.UpdateView(profile.PlayerStats.biggestHand);
			biggestHandCards.Show(false);
		} else {
			biggestHandCards.Hide();
		}
	}
	
	/// <summary>
	/// With false it also hides the edit, gift and report buttons, the VIP badge and the wallet
	/// group. With true those stay untouched, because OnProfileUpdate decides them per profile.
	/// </summary>
	private void ShowInternals(bool visible = true) {
		if (!visible) {
			editButton.gameObject.SetActive(visible);
			sendGiftButton.gameObject.SetActive(visible);
			button_reportAbuse.gameObject.SetActive(visible);
			vipBadge.SetActive(visible);
			group_playerMoney.SetActive(visible);
		}
		profileImage.gameObject.SetActive(visible);
		avatar.gameObject.SetActive(visible);
		labels.SetActive(visible);
		values.SetActive(visible);
		avatar.gameObject.SetActive(visible);
		loadingCircle.SetActive(!visible);
	}
	
	/// <summary>
	/// Subscribes before sending the request so the reply cannot arrive before the handler is
	/// attached. Each Show adds one handler and each Hide removes one, so the two must be paired or
	/// events are handled more than once.
	/// </summary>
	public void Show(long uniqueId) {
		eventDispatcher.ProfileEvent += OnProfileUpdate;
		ShowInternals(false);
		base.Show();
		eventDispatcher.RequestSfsProfile(uniqueId);
	}
	
	public override void Hide() {
		eventDispatcher.ProfileEvent -= OnProfileUpdate;
		base.Hide();
	}
}
