/*
 * Fills one purchase entry from an IAPProduct and links its button to MobilePurchaseService. Awake
 * caches the button handler and the service. SetProductInfo names the object after the product's
 * position in PurchaseService.PRODUCT_IDS, builds the label, hides the bonus sprite and subscribes
 * a purchase of that product id.
 */
using System;
using TeenPatti.Purchase;
using UnityEngine;

namespace TeenPatti.BuyChips
{

	[RequireComponent(typeof(ButtonEventHandler))]
	public class BuyChipsItemView : MonoBehaviour
	{
		public UILabel LabelText;
		public UISprite BonusChipsSprite;
		ButtonEventHandler buyButtonEventHandler;
		MobilePurchaseService mobilePurchaseService;

		void Awake()
		{
			buyButtonEventHandler = GetComponent<ButtonEventHandler>();
			mobilePurchaseService = FindObjectOfType<MobilePurchaseService>();
		}

		string GetItemText(IAPProduct productInfo)
		{
			string itemText = string.Empty;

			// The last character of productId chooses a fixed price line, and any other character
			// leaves the label empty. A title like "50K Chips Pack (App)" becomes "50K Chips "
			// followed by that line. An empty productId makes the index -1 and throws.
			char bonusChipLevel = productInfo.productId[productInfo.productId.Length - 1];
			switch (bonusChipLevel)
			{
				case '0':
					itemText = productInfo.title.Split('(')[0].Replace("Pack", string.Empty) + "\nfor $0.99/[-Rs-]60";
					break;
				case '1':
					itemText = productInfo.title.Split('(')[0].Replace("Pack", string.Empty) + "\nfor $1.99/[-Rs-]120";
					break;
				case '2':
					itemText = productInfo.title.Split('(')[0].Replace("Pack", string.Empty) + "\nfor $4.99/[-Rs-]300";
					break;
				case '3':
					itemText = productInfo.title.Split('(')[0].Replace("Pack", string.Empty) + "\nfor $9.99/[-Rs-]600";
					break;
				case '4':
					itemText = productInfo.title.Split('(')[0].Replace("Pack", string.Empty) + "\nfor $19.99/[-Rs-]1200";
					break;
				case '5':
					itemText = productInfo.title.Split('(')[0].Replace("Pack", string.Empty) + "\nfor $69.99/[-Rs-]4200";
					break;
			}

			return itemText;
		}
		public void SetProductInfo(IAPProduct productInfo)
		{
			// IndexOf returns -1 for an unknown id, which gives the suffix 0; the second id in the
			// list gives "chip_pack_item_2".
			gameObject.name = "chip_pack_item_" + (PurchaseService.PRODUCT_IDS.IndexOf(productInfo.productId) + 1);
			LabelText.text = GetItemText(productInfo);
			BonusChipsSprite.gameObject.SetActive(false);

			// Each call adds another subscription and removes none, so calling this twice would
			// start two purchases per click.
			buyButtonEventHandler.Clicked += () =>
			{
				mobilePurchaseService.PurchaseProduct(productInfo.productId);
				return;
			};
		}
	}
}
