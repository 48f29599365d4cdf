/*
 * A sale popup with two layouts: a single-product offer showing old and new amounts with a price,
 * and a sale on every chips or gold package. Each Show overload sets its own labels, toggles the
 * layout-specific ones and repositions the sale label before opening the popup. Buy Now reads the
 * static GameView.CurrentSaleData rather than the Show arguments. While active, FixedUpdate
 * rewrites the countdown from GameView.SaleTimeLeft.
 */
using System;
using UnityEngine;
using TeenPatti.Purchase;

public class SalePopupView : PopupView {
	private MobilePurchaseService mobilePurchaseService;
	private GameView gameView;
	private UIPanel panel_main;
	private ButtonEventHandler button_buyNow;
	private ButtonEventHandler button_close;

	private UILabel label_timeLeft;
	private UILabel label_saleType;
	private UILabel label_price;
	private UILabel label_oldChips;
	private UILabel label_newChips;
	private UILabel label_chipsMultiplier;
	private UILabel label_productType;
	private UILabel label_onSaleNow;

	public SalePopupView() {
	}

	protected override void Awake() {
		base.Awake();
		gameView = FindObjectOfType<GameView>();
		mobilePurchaseService = FindObjectOfType<MobilePurchaseService>();
		panel_main = GetComponent<UIPanel>();
		button_close = transform.FindChild("Button_Close").GetComponent<ButtonEventHandler>();
		button_buyNow = transform.FindChild("Button_BuyNow").GetComponent<ButtonEventHandler>();
		label_timeLeft = transform.FindChild("Label_TimeLeft").GetComponent<UILabel>();
		label_price = transform.FindChild("Group_Offers/Label_Price").GetComponent<UILabel>();
		label_onSaleNow = transform.FindChild("Group_Offers/Label_OnSaleFor").GetComponent<UILabel>();
		label_productType = transform.FindChild("Group_Title/Label_TheChips").GetComponent<UILabel>();
		label_saleType = transform.FindChild("Group_Title/Label_SaleType").GetComponent<UILabel>();
		label_oldChips = transform.FindChild("Group_Offers/Label_OldChips").GetComponent<UILabel>();
		label_newChips = transform.FindChild("Group_Offers/Label_NewChips").GetComponent<UILabel>();
		label_chipsMultiplier = transform.FindChild("Group_Title/Label_3x").GetComponent<UILabel>();
		gameView.RemoveCameraFromScreen(base.gameObject);
		button_close.Clicked += () => {
			Hide();
		};
		button_buyNow.Clicked += () => {
			// Single-product sales buy the product directly; other sales open the chips or
			// gold shop, any non-chips type mapping to gold.
			if (GameView.CurrentSaleData.saleType == SaleType.PRODUCT_ID) {
				mobilePurchaseService.PurchaseProduct(GameView.CurrentSaleData.productId);
			} else {
				gameView.ShowBuyChipsPopup(GameView.CurrentSaleData.saleType == SaleType.ALL_CHIPS_PACKS ? "buychips" : "buygold", "Sale");
			}
		};
	}

	private void Update() {
		if (Input.GetKeyDown(KeyCode.Escape)) {
			Hide();
		}
	}
	
	public void Show(float timeLeft, float multipler, long oldChips, long newChips, string priceToDisplay, ProductType productType) {
		TimeSpan timeSpan = NGUIHelper.ConvertSecondsToTime((int)timeLeft);
		// Days come first, then a zero-padded clock; a span of 1 day, 2 h, 3 min and 4 s shows as
		// 1 Days and then 02:03:04.
		label_timeLeft.text = string.Format("{3} Days\n{0:00}:{1:00}:{2:00}", timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds, timeSpan.Days);
		label_chipsMultiplier.text = string.Format("{0}X", multipler);
		// Any product type other than CHIPS gets the gold prefix, and n0 groups thousands, so
		// 150000 shows as 150,000.
		label_oldChips.text = string.Format("{0}{1:n0}", productType == ProductType.CHIPS ? "[-Chip-] " : "[-Gold-]", oldChips);
		label_newChips.text = string.Format("{0}{1:n0}", productType == ProductType.CHIPS ? "[-Chip-] " : "[-Gold-]", newChips);
		label_productType.text = string.Format("THE {0}", productType == ProductType.CHIPS ? "CHIPS" : "GOLD");
		label_price.text = priceToDisplay;
		label_onSaleNow.text = string.Format("On sale for");
		// Both overloads set this position, because the same label is reused by both layouts.
		label_onSaleNow.transform.localPosition = new Vector3(11f, -46f, 0f);
		// This layout shows the amounts and price and hides the sale-type line; the other overload
		// does the reverse, so the latest Show call decides what is visible.
		label_oldChips.gameObject.SetActive(true);
		label_newChips.gameObject.SetActive(true);
		label_price.gameObject.SetActive(true);
		label_saleType.gameObject.SetActive(false);
		Show();
	}

	public void Show(float timeLeft, float multipler, SaleType saleType) {
		TimeSpan timeSpan = NGUIHelper.ConvertSecondsToTime((int)timeLeft);
		// Any sale type other than ALL_CHIPS_PACKS is worded as GOLD in both labels.
		label_saleType.text = string.Format("ON EVERY {0} package", saleType == SaleType.ALL_CHIPS_PACKS ? "CHIPS" : "GOLD");
		label_productType.text = string.Format("THE {0}", saleType == SaleType.ALL_CHIPS_PACKS ? "CHIPS" : "GOLD");
		label_timeLeft.text = string.Format("{3} Days\n{0:00}:{1:00}:{2:00}", timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds, timeSpan.Days);
		label_chipsMultiplier.text = string.Format("{0}X", multipler);
		label_onSaleNow.text = string.Format("On sale now");
		label_onSaleNow.transform.localPosition = new Vector3(50f, -46f, 0f);
		label_oldChips.gameObject.SetActive(false);
		label_newChips.gameObject.SetActive(false);
		label_price.gameObject.SetActive(false);
		label_saleType.gameObject.SetActive(true);
		Show();
	}

	public override void Hide() {
		base.Hide();
	}

	/// <summary>
	/// Runs at the fixed-update rate while active and overwrites the countdown from the static
	/// SaleTimeLeft, so the timeLeft passed to Show only shows until the next tick. Under one day
	/// the day line is dropped; otherwise one day reads 1 Day and three days read 3 Days.
	/// </summary>
	private void FixedUpdate() {
		TimeSpan timeSpan = NGUIHelper.ConvertSecondsToTime((int)GameView.SaleTimeLeft);
		if (timeSpan.Days <= 0) {
			label_timeLeft.text = string.Format("{0:00}:{1:00}:{2:00}", timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
		} else {
			label_timeLeft.text = string.Format("{3} {4}\n{0:00}:{1:00}:{2:00}", timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds, timeSpan.Days, timeSpan.Days > 1 ? "Days" : "Day");
		}
	}
}
