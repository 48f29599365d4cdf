/*
 * An out-of-chips popup offering three routes: the full buy-chips popup, a one-tap purchase of a
 * single product, and an offer wall. Show sets the message, stores a close callback and lays out
 * the buttons depending on whether a quick-buy product was given. The quick-buy handler later
 * reads the product saved by that call. Only the close button runs the callback, while Escape and
 * the other buttons close the popup without it.
 */
using UnityEngine;
using TeenPatti.Tapjoy;
using TeenPatti.Network.Packets;
using TeenPatti.Purchase;

public class InsufficientFundsPopupView : PopupView
{
	private ButtonEventHandler buyChipsButton = null;
	private ButtonEventHandler otherButton = null;
	private ButtonEventHandler closeButton = null;
    private ButtonEventHandler button_quickBuy = null;

	private EventDispatcher eventDispatcher = null;

    private GameModel gameModel = null;
    private GameView gameView = null;
	private TapjoyService tapjoyService = null;
    private UILabel message = null;

    private MobilePurchaseService mobilePurchaseService = null;
    private UILabel label_quickBuyCost = null;
    private UILabel label_quickBuyPrice = null;
    private PurchaseConfigPacketData quickBuyPurchase = null;
    private System.Action onClose = null;

	protected override void Awake ()
	{
		base.Awake ();

        mobilePurchaseService = FindObjectOfType<MobilePurchaseService>();
        tapjoyService = FindObjectOfType<TapjoyService>();
        gameModel = FindObjectOfType<GameModel>();
        gameView = FindObjectOfType<GameView>();
		buyChipsButton = transform.FindChild("BuyChipsButton").GetComponent<ButtonEventHandler>();
        button_quickBuy = transform.FindChild("QuickBuyButton").GetComponent<ButtonEventHandler>();
        label_quickBuyCost = transform.FindChild("QuickBuyButton/Label_Cost").GetComponent<UILabel>();
        label_quickBuyPrice = transform.FindChild("QuickBuyButton/Label_Price").GetComponent<UILabel>();
        otherButton = transform.FindChild("OtherButton").GetComponent<ButtonEventHandler>();
		closeButton = transform.FindChild ("CloseButton").GetComponent<ButtonEventHandler>();
        eventDispatcher = GameObject.Find("EventDispatcher").GetComponent<EventDispatcher>();
        message = transform.FindChild("CentreLabel").GetComponent<UILabel>();
        gameView.RemoveCameraFromScreen(gameObject);
	}

	private void Start()
	{
		buyChipsButton.Clicked += () => 
		{
            // The buy-chips popup is requested before this one hides. Both strings are passed to
            // GameView unchanged.
            gameView.ShowBuyChipsPopup("buychips", "OutOfChips");
            Hide();
		};

        button_quickBuy.Clicked += () =>
        {
            // Uses the product stored by the latest non-null Show. This button is only active when
            // such a product was given.
            mobilePurchaseService.PurchaseProduct(quickBuyPurchase.productId);
            Hide();
        };

       otherButton.Clicked += () => 
        {
			// This popup stays open while the offer wall is shown.
			tapjoyService.ShowOfferWall();
        };

        closeButton.Clicked += () =>
        {
            Hide();
            // The callback runs after Hide, and only for the close button.
            if(onClose != null)
            {
                onClose();
            }
        };
	}

	private void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			Hide();
		}
	}

    public void Show(string message, PurchaseConfigPacketData product, System.Action closeCallback)
    {
        this.message.text = message;
        // The callback is replaced on every Show, so a null closeCallback clears any earlier one.
        this.onClose = closeCallback;
        UpdateQuickBuyButton(product);
        base.Show();
    }

    private void UpdateQuickBuyButton(PurchaseConfigPacketData product)
    {
        // With no product, the quick-buy button is hidden and the other two buttons spread to x =
        // 75 and x = -75. With a product, they shift to x = 2 and x = -147 to make room. Only x is
        // set, y is kept and z is zeroed.
        if (product == null)
        {
            buyChipsButton.transform.localPosition = new Vector3(75, buyChipsButton.transform.localPosition.y, 0);
            otherButton.transform.localPosition = new Vector3(-75, otherButton.transform.localPosition.y, 0);
            button_quickBuy.gameObject.SetActive(false);
        }
        else
        {
            buyChipsButton.transform.localPosition = new Vector3(2, buyChipsButton.transform.localPosition.y, 0);
            otherButton.transform.localPosition = new Vector3(-147, otherButton.transform.localPosition.y, 0);
            quickBuyPurchase = product;
            // The n0 format adds group separators and no decimals. For example, a count of 250000
            // becomes "[-Chip-] 250,000 CHIPS!" in a culture that uses commas.
            label_quickBuyCost.text = "[-Chip-] " + product.count.ToString("n0") + " CHIPS!";
            label_quickBuyPrice.text = product.priceToDisplay;
            button_quickBuy.gameObject.SetActive(true);
        }
    }

	public override void Hide()
	{
		base.Hide();
	}
}
