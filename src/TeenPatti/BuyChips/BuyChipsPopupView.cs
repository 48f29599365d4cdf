/*
 * Popup listing chip and gold packs from GameModel.AllProducts in fixed child slots; it starts
 * purchases through PurchaseService. Awake finds children by path and wires the back button, the
 * Tapjoy offer wall and the bonus-code input. Start binds each pack's buy button to its product id
 * and fills the slots. While the popup is enabled, a coroutine refreshes the slots every second so
 * sale badges and bonus amounts follow GameModel.Sales. Show declines to open while
 * CurrentSngTemplateId is positive, and otherwise selects the requested tab.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TeenPatti.Game;
using TeenPatti.Network.Packets;
using TeenPatti.Purchase;
using TeenPatti.Tapjoy;
using UnityEngine;

namespace TeenPatti.BuyChips
{
	public class BuyChipsPopupView : PopupView
	{
		const string BUY_CHIPS_ITEM_VIEW_PATH = "UI/BuyChipsMenu/BuyChipsItem";

		/// <summary>
		/// This is static and set on every Show call, including a declined one, and it keeps its
		/// value after Hide.
		/// </summary>
		public static string placeUserCameFrom { get; private set; }

		public IAPProductMono[] PurchaseProducts;

		ButtonEventHandler button_back;
		ButtonEventHandler button_earnChips;
		ButtonEventHandler button_watchVideos;
		UIInput input_code;
		List<BuyChipsItemView> BuyChipsItemViews;
		List<GameObject> iapProducts;
		GameObject group_bonusCode;
		EventDispatcher eventDispatcher;
		GameModel gameModel;
		TapjoyService tapjoyService;
		PurchaseService purchaseService;

		NGUITabSelector tabSelector;

		protected override void Awake()
		{
			base.Awake();

			// These paths must match the prefab hierarchy; a missing child makes FindChild return
			// null and GetComponent throw.
			tabSelector = transform.FindChild("BuyChipsScreenForeground/Group_TabSelector").GetComponent<NGUITabSelector>();
			tapjoyService = FindObjectOfType<TapjoyService>();
			purchaseService = FindObjectOfType<PurchaseService>();
			rp = FindObjectOfType<GameView>();
			gameModel = FindObjectOfType<GameModel>();
			eventDispatcher = FindObjectOfType<EventDispatcher>();

			button_back = transform.FindChild("BuyChipsScreenForeground").FindChild("BackButton").GetComponent<ButtonEventHandler>();
			button_earnChips = transform.FindChild("BuyChipsScreenForeground/Button_EarnChips").GetComponent<ButtonEventHandler>();
			group_bonusCode = transform.FindChild("BuyChipsScreenForeground/Group_BonusCode").gameObject;
			input_code = transform.FindChild("BuyChipsScreenForeground/Group_BonusCode/Sprite_Input").GetComponent<UIInput>();
			// Replaces any onSubmit delegates set in the inspector with one that sends the typed
			// code.
			input_code.onSubmit = new List<EventDelegate>()
			 {
				 new EventDelegate(()=>
					 {
						OnSubmitCode(input_code.value);
					 })
			 };

			rp.RemoveCameraFromScreen(gameObject);

			button_back.Clicked += () =>
			{
				Hide();
			};

			button_earnChips.Clicked += () =>
			{
				tapjoyService.ShowOfferWall();
			};

			if (Application.platform == RuntimePlatform.IPhonePlayer)
			{
				group_bonusCode.SetActive(false);
			}
		}

		void Start()
		{
			// Buttons are bound once here, so products added to AllProducts later get no handler,
			// although the refresh still shows them.
			CreateEventHandlers();
			UpdatePurchaseProducts();
		}

		void CreateEventHandlers()
		{
			// Splits and sorts the same way UpdatePurchaseProducts does, so the nth buy button
			// buys the product shown in the nth slot.
			List<PurchaseConfigPacketData> chipPacks = new List<PurchaseConfigPacketData>();
			List<PurchaseConfigPacketData> goldPacks = new List<PurchaseConfigPacketData>();

			foreach (KeyValuePair<string, PurchaseConfigPacketData> product in gameModel.AllProducts)
			{
				// Anything that is not CHIPS counts as a gold pack.
				if (product.Value.productType == ProductType.CHIPS)
				{
					chipPacks.Add(product.Value);
				}
				else
				{
					goldPacks.Add(product.Value);
				}
			}

			List<PurchaseConfigPacketData> chipPacksInOrder = chipPacks.OrderBy(x => x.displayOrder).ToList();
			List<PurchaseConfigPacketData> goldPacksInOrder = goldPacks.OrderBy(x => x.displayOrder).ToList();

			int chipIndex = 0;
			int goldIndex = 0;

			foreach (PurchaseConfigPacketData product in chipPacksInOrder)
			{
				// Copying into a loop-local variable gives each lambda its own product id.
				string localProductId = product.productId;
				// Packs map to children Group_Chips0, Group_Chips1, … in display order, so each
				// pack needs a matching child.
				string productGameObjectPath = "BuyChipsScreenForeground/Group_BuyChips/Group_Chips" + chipIndex++ + "/Button_Buy";
				ButtonEventHandler button = transform.FindChild(productGameObjectPath).GetComponent<ButtonEventHandler>();
				button.Clicked += () =>
				{
					purchaseService.PurchaseProduct(localProductId);
				};
			}

			foreach (PurchaseConfigPacketData product in goldPacksInOrder)
			{
				string localProductId = product.productId;
				string productGameObjectPath = "BuyChipsScreenForeground/Group_BuyGold/Group_Gold" + goldIndex++ + "/Button_Buy";
				ButtonEventHandler button = transform.FindChild(productGameObjectPath).GetComponent<ButtonEventHandler>();
				button.Clicked += () =>
				{
					purchaseService.PurchaseProduct(localProductId);
				};
			}
		}

		public void Show(string selectedTab, string placeCameFrom)
		{
			placeUserCameFrom = placeCameFrom;
			// A positive CurrentSngTemplateId shows an error instead of the popup.
			if (gameModel.CurrentSngTemplateId > 0)
			{
				rp.ShowGenericError("Purchases Disabled", "In-App Purchases are not available while you are participating in a tournament.", false, null);
			}
			else
			{
				base.Show();
				tabSelector.SelectTab(selectedTab);
			}

		}

		public override void Hide()
		{
			base.Hide();
		}

		void UpdatePurchaseProducts()
		{
			List<PurchaseConfigPacketData> chipPacks = new List<PurchaseConfigPacketData>();
			List<PurchaseConfigPacketData> goldPacks = new List<PurchaseConfigPacketData>();

			foreach (KeyValuePair<string, PurchaseConfigPacketData> product in gameModel.AllProducts)
			{
				if (product.Value.productType == ProductType.CHIPS)
				{
					chipPacks.Add(product.Value);
				}
				else
				{
					goldPacks.Add(product.Value);
				}
			}

			List<PurchaseConfigPacketData> chipPacksInOrder = chipPacks.OrderBy(x => x.displayOrder).ToList();
			List<PurchaseConfigPacketData> goldPacksInOrder = goldPacks.OrderBy(x => x.displayOrder).ToList();

			int chipIndex = 0;
			int goldIndex = 0;

			// There are exactly six slots: slots beyond the pack count are hidden, and packs after
			// the sixth are not shown.
			for (int i = 0; i < 6; i++)
			{
				IAPProductMono productMono = transform.FindChild("BuyChipsScreenForeground/Group_BuyChips/Group_Chips" + chipIndex++).GetComponent<IAPProductMono>();

				if (i >= chipPacksInOrder.Count)
				{
					productMono.gameObject.SetActive(false);
				}
				else
				{
					productMono.gameObject.SetActive(true);

					PurchaseConfigPacketData product = chipPacksInOrder[i];

					if (productMono.Sprite_vipBadge != null)
					{
						productMono.Sprite_vipBadge.gameObject.SetActive(product.addsVipBadge);
					}

					bool isSaleActive = IsSaleActiveFor(product);

					if (productMono.Sprite_sale != null)
					{
						productMono.Sprite_sale.gameObject.SetActive(isSaleActive);
					}

					if (productMono.Sprite_bestSeller != null)
					{
						// The best-seller badge is hidden while the sale badge shows.
						productMono.Sprite_bestSeller.gameObject.SetActive(product.bestSeller && !isSaleActive);
					}

					if (productMono.Label_baseCount != null)
					{
						productMono.Label_baseCount.text = string.Format("{0}", UIHudHandler.ReturnIapIndianCurrency(product.count, true));
					}

					// Example: countMod 1.25 with a sale bonusMod of 2 gives 2.5, so the bonus
					// reads "150%" and a count of 1000 totals 2500.
					float saleMod = product.countMod * GetSaleModFor(product);

					if (productMono.Label_bonus != null)
					{
						productMono.Label_bonus.text = string.Format("{0}%", Math.Round((((float)saleMod) - 1f) * 100f));
					}

					if (productMono.Label_totalChips != null)
					{
						// The long cast drops any fraction before currency formatting; gold totals
						// below are printed as raw floats without it.
						productMono.Label_totalChips.text = string.Format("{0}", UIHudHandler.ReturnIapIndianCurrency((long)(((float)saleMod) * (float)product.count), true));
					}

					if (productMono.Label_cost != null)
					{
						productMono.Label_cost.text = string.Format("{0}", product.priceToDisplay);
					}
				}
			}

			for (int i = 0; i < 6; i++)
			{
				IAPProductMono productMono = transform.FindChild("BuyChipsScreenForeground/Group_BuyGold/Group_Gold" + goldIndex++).GetComponent<IAPProductMono>();

				if (i >= goldPacksInOrder.Count)
				{
					productMono.gameObject.SetActive(false);
				}
				else
				{
					productMono.gameObject.SetActive(true);

					PurchaseConfigPacketData product = goldPacksInOrder[i];

					if (productMono.Sprite_vipBadge != null)
					{
						productMono.Sprite_vipBadge.gameObject.SetActive(product.addsVipBadge);
					}

					bool isSaleActive = IsSaleActiveFor(product);

					if (productMono.Sprite_sale != null)
					{
						productMono.Sprite_sale.gameObject.SetActive(isSaleActive);
					}

					if (productMono.Sprite_bestSeller != null)
					{
						productMono.Sprite_bestSeller.gameObject.SetActive(product.bestSeller && !isSaleActive);
					}

					if (productMono.Label_baseCount != null)
					{
						productMono.Label_baseCount.text = string.Format("{0}", product.count);
					}

					float saleMod = product.countMod * GetSaleModFor(product);

					if (productMono.Label_bonus != null)
					{
						productMono.Label_bonus.text = string.Format("{0}%", Math.Round(((saleMod) - 1f) * 100f));
					}

					if (productMono.Label_totalChips != null)
					{
						productMono.Label_totalChips.text = string.Format("{0}", (saleMod * product.count));
					}

					if (productMono.Label_cost != null)
					{
						productMono.Label_cost.text = string.Format("{0}", product.priceToDisplay);
					}
				}
			}
		}

		/// <summary>
		/// True when any sale names this product.
		/// </summary>
		bool IsSaleActiveFor(PurchaseConfigPacketData product)
		{
			return gameModel.Sales.Count(t => t.productId == product.productId) > 0;
		}

		float GetSaleModFor(PurchaseConfigPacketData product)
		{
			// Takes the first sale for the product; with no sale the multiplier is 1, so the bonus
			// comes only from countMod.
			SalePacketData sale = gameModel.Sales.Find(t => t.productId == product.productId);

			return sale == null ? 1f : sale.bonusMod;
		}

		void OnEnable()
		{
			// Starting by name lets OnDisable stop it by the same name; the first refresh runs at
			// once on enable.
			StartCoroutine("CheckForSaleRemoval");
		}

		void OnDisable()
		{
			StopCoroutine("CheckForSaleRemoval");
		}

		IEnumerator CheckForSaleRemoval()
		{
			while (true)
			{
				UpdatePurchaseProducts();
				// WaitForSeconds uses scaled time, so refreshes pause while Time.timeScale is 0.
				yield return new WaitForSeconds(1f);
			}
		}

		void Update()
		{
			// Unity reports the Android back button as Escape, so that button also closes the
			// popup.
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				Hide();
			}
		}

		void OnSubmitCode(string code)
		{
			eventDispatcher.UnlockSale(code);
			input_code.value = string.Empty;
		}
	}
}
