/*
 * Lets the player pick and create a private table. The slider position picks one entry of
 * PrivateTablesManager.PrivateTables, and that entry's boot, blind rounds, max bet and pot limit
 * fill the labels. Toggles add no-limit, fast, fair deal or royal options. On create, the entry's
 * boot is checked against the player's chips: if it is covered, both popups close, the theme music
 * stops, the loading circle shows and the request goes to EventDispatcher; if not, an
 * insufficient-funds popup offers a pack. OnEnable shows only the toggles that GameModel enables,
 * then lays out the toggle grid again after a fixed update.
 */
using System.Collections;
using TeenPatti;
using TeenPatti.Network.Packets;
using TeenPatti.Table;
using UnityEngine;

public class PrivateTablePopupView : PopupView {
	private ButtonEventHandler closeButton;
	private ButtonEventHandler createButton;
	private UILabel bootAmountLabel;
	private UILabel numBlindsLabel;
	private UILabel potLimitLabel;
    private UILabel potLimitStaticLabel;
	private UILabel maxBetLabel;
    private UILabel maxBetStaticLabel;
	private UILabel yourChipsLabel;
	private UILabel label_sliderMinValue;
	private UILabel label_sliderMaxValue;
	public UISlider slider;
	private GameView gameView;
	private GameModel gameModel;
    private UIToggle toggle_noLimit;
	private UIToggle toggle_fastTable;
    private UIToggle toggle_fairDeal;
    private UIToggle toggle_royalTable;
    private UITable table_toggleButtons;
    private PopupView itemsPopup;
    private EventDispatcher eventDispatcher;
    /// <summary>
    /// Found the same way as gameModel in Awake; the create handler reads chips through this field
    /// and asks the other field for the top-up pack.
    /// </summary>
    private GameModel _gameModel;
    private PrivateTablesManager privateTablesManager;
	private GameObject loadingCircle;
    /// <summary>
    /// Stays false until the end of the first OnEnable.
    /// </summary>
    private bool hasEnabledBefore;

    protected override void Awake()
    {
        base.Awake();
        this.gameModel = FindObjectOfType<GameModel>();
        this.gameView = FindObjectOfType<GameView>();
        this.closeButton = this.transform.FindChild ("CloseButton").GetComponent<ButtonEventHandler>();
        this.createButton = this.transform.FindChild ("CreateTableButton").GetComponent<ButtonEventHandler>();
        this.bootAmountLabel = this.transform.FindChild ("BootAmount/Value").GetComponent<UILabel>();
        this.numBlindsLabel = this.transform.FindChild ("NumBlinds/Value").GetComponent<UILabel>();
        this.potLimitStaticLabel = this.transform.FindChild ("PotLimit/Label").GetComponent<UILabel>();
        this.potLimitLabel = this.transform.FindChild ("PotLimit/Value").GetComponent<UILabel>();
        this.maxBetStaticLabel = this.transform.FindChild ("MaxBet/Label").GetComponent<UILabel>();
        this.maxBetLabel = this.transform.FindChild ("MaxBet/Value").GetComponent<UILabel>();
        this.yourChipsLabel = this.transform.FindChild ("YourChips").GetComponent<UILabel>();
        this.label_sliderMinValue = this.transform.FindChild("PrivateTableSlider/SliderBottomValue").GetComponent<UILabel>();
        this.label_sliderMaxValue = this.transform.FindChild("PrivateTableSlider/SliderTopValue").GetComponent<UILabel>();
        this.slider = this.transform.FindChild ("PrivateTableSlider").GetComponent<UISlider>();
        // Found by its global object name; it closes together with this popup when a table is
        // created.
        this.itemsPopup = GameObject.Find("PlayNowItemsPopup").GetComponent<PopupView>();
        this.table_toggleButtons = this.transform.FindChild("Grid_TableOptions").GetComponent<UITable>();
        // Taken from PlayNowScreenView; it is switched on when a table is created and is not
        // switched off anywhere in this class.
        this.loadingCircle = FindObjectOfType<PlayNowScreenView>().loadingCircle;
        this.eventDispatcher = FindObjectOfType<EventDispatcher>();
        this.toggle_noLimit = GameObject.Find("Toggle_NoLimit").GetComponent<UIToggle>();
        this.toggle_fastTable = GameObject.Find("Toggle_Fast").GetComponent<UIToggle>();
        this.toggle_fairDeal = GameObject.Find("Toggle_FairDeal").GetComponent<UIToggle>();
        this.toggle_royalTable = GameObject.Find("Toggle_Royal").GetComponent<UIToggle>();
        this.privateTablesManager = FindObjectOfType<DataManager>().PrivateTablesManager;
        this._gameModel = FindObjectOfType<GameModel>();
        this.gameView.RemoveCameraFromScreen(this.gameObject);
	}

    private void Start()
    {
        this.closeButton.Clicked += () => {
            this.Hide();
        };
        this.createButton.Clicked += () => 
        {
            // Royal is checked after fair deal, so it wins if both toggles are on.
            PrivateTableType pType = PrivateTableType.NORMAL;
            if (this.toggle_fairDeal.value)
            {
                pType = PrivateTableType.FAIR_DEAL;
            }

            if (this.toggle_royalTable.value)
            {
                pType = PrivateTableType.ROYAL;
            }

            // The slider position picks the table entry; the chip check compares with
            // PlayerInfo.chips directly, not the tournament-aware Chips.
            PrivateTablePacketData packetData = this.privateTablesManager.PrivateTables[this.CurrentIndex()];
            
            if (packetData.Boot <= this._gameModel.ThisPlayer.PlayerInfo.chips)
            {
                this.Hide();
                this.itemsPopup.Hide();
                this.loadingCircle.gameObject.SetActive(true);
                GameView.Instance.AudioPlayer.StopThemeMusic();
                // The id comes from a second lookup by CurrentIndex, not from packetData; nothing
                // changes the slider in between, so both refer to the same entry. All toggles are
                // read here whether or not they are visible.
                this.eventDispatcher.CreatePrivateTable(toggle_noLimit.value, this.toggle_fastTable.value, pType, this.privateTablesManager.PrivateTables[this.CurrentIndex()].Id);
                GA.API.Design.NewEvent("Created_Private_Table");
                LocalyticsManager.TagEvent("Created_Private_Table");
            }
            else
            {
                // The boot is what the pack must cover: with a boot of 5000 and 3000 chips, this
                // branch runs and asks for a pack that covers 5000.
                this.gameView.ShowInsufficientFundsPopup("Sorry, you don't have enough chips to make this table", this.gameModel.GetPackToSatisfyAmount(packetData.Boot), null);
            }
		};

        // On hides the max bet and pot limit values and their captions. Off shows them again and
        // rewrites all four values from the current slider entry.
        this.toggle_noLimit.onChange.Add(new EventDelegate(() =>
        {
            if (this.toggle_noLimit.value)
            {
                this.maxBetLabel.gameObject.SetActive(false);
                this.potLimitLabel.gameObject.SetActive(false);
                this.potLimitStaticLabel.gameObject.SetActive(false);
                this.maxBetStaticLabel.gameObject.SetActive(false);
            }
            else
            {
                PrivateTablePacketData packetData = this.privateTablesManager.PrivateTables[this.CurrentIndex()];
                this.maxBetLabel.gameObject.SetActive(true);
                this.potLimitLabel.gameObject.SetActive(true);
                this.potLimitStaticLabel.gameObject.SetActive(true);
                this.maxBetStaticLabel.gameObject.SetActive(true);
                this.numBlindsLabel.text = "" + packetData.BlindRounds;
                this.bootAmountLabel.text = "" + packetData.Boot;
                this.maxBetLabel.text = "" + packetData.MaxBet;
                this.potLimitLabel.text = "" + packetData.PotLimit;
            }
        }));

		// Rewrites the values even while no-limit hides some of them, so they are current when
		// shown again.
		this.slider.onChange.Add(new EventDelegate(() => 
        {
            PrivateTablePacketData packetData = this.privateTablesManager.PrivateTables[this.CurrentIndex()];
			this.numBlindsLabel.text = "" + packetData.BlindRounds;
            this.bootAmountLabel.text = "" + packetData.Boot;
            this.maxBetLabel.text = "" + packetData.MaxBet;
            this.potLimitLabel.text = "" + packetData.PotLimit;
		}));

        this.toggle_fairDeal.onChange.Add(new EventDelegate(() =>
        {
            // Fair deal and royal are mutually exclusive: turning one on clears both, then sets
            // itself back on. Turning one off does nothing else, so both can end up off.
            if (this.toggle_fairDeal.value)
            {
                this.UnselectOtherGameTypes();
                this.toggle_fairDeal.value = true;
            }
        }));

        this.toggle_royalTable.onChange.Add(new EventDelegate(() =>
        {
            if (toggle_royalTable.value)
            {
                this.UnselectOtherGameTypes();
                this.toggle_royalTable.value = true;
            }
        }));
    }
    private void UnselectOtherGameTypes()
    {
        Debug.Log("unselecting toggles");
        // Both are cleared; each caller then turns its own toggle back on.
        this.toggle_royalTable.value = false;
        this.toggle_fairDeal.value = false;
    }

    private void RepositionToggleTable()
    {
        // Runs on GameModel's object rather than on this popup, so the coroutine does not depend
        // on this popup staying active during the wait.
        GameModel.instance.StartCoroutine(this.RepositionToggleTableCo());
    }

    /// <summary>
    /// Waits a fixed update so the toggles just shown or hidden are laid out before the grid is
    /// repositioned.
    /// </summary>
    private IEnumerator RepositionToggleTableCo()
    {
        yield return new WaitForFixedUpdate();
        this.table_toggleButtons.Reposition();
    }

    /// <summary>
    /// HidePrivateTableOptions already queues a reposition; the second one is only queued after the
    /// first enable.
    /// </summary>
    private void OnEnable()
    {
        this.HidePrivateTableOptions(this._gameModel.PrivateTableFairDealEnabled, this._gameModel.PrivateTableRoyalVariationEnabled, this._gameModel.PrivateNonLimitTablesEnabled);
        if (this.hasEnabledBefore) this.RepositionToggleTable();
        this.hasEnabledBefore = true;
    }

    /// <summary>
    /// Each flag is a show flag: true keeps that toggle visible. Hiding a toggle does not change
    /// its value.
    /// </summary>
    private void HidePrivateTableOptions(bool showFairDeal, bool showRoyal, bool showNonLimit)
    {
        this.toggle_fairDeal.gameObject.SetActive(showFairDeal);
        this.toggle_royalTable.gameObject.SetActive(showRoyal);
        this.toggle_noLimit.gameObject.SetActive(showNonLimit);
        this.RepositionToggleTable();
    }

	private int CurrentIndex ()
	{
        // Maps the 0 to 1 slider value onto a table index. With 5 tables and 5 steps a value of 1
        // gives 5, which is clamped to 4. The array must not be empty, or the result is -1.
        var tableIndex = Mathf.FloorToInt(this.slider.value * this.slider.numberOfSteps);
        if (tableIndex >= this.privateTablesManager.PrivateTables.Length)
        {
            tableIndex = this.privateTablesManager.PrivateTables.Length - 1;
        }
        return tableIndex;
	}

    /// <summary>
    /// Resets the slider to the first table every time the popup opens; the step count follows the
    /// number of tables, which must be at least one for the labels below.
    /// </summary>
    public override void Show()
    {
        base.Show();

        if (this.slider != null)
        {
            // With 5 tables the slider has 5 positions, 0, 0.25, 0.5, 0.75 and 1, and CurrentIndex
            // floors value times 5 to 0, 1, 2, 3 and 5, which is clamped to 4, so each position
            // maps to its own entry.
            this.slider.numberOfSteps = this.privateTablesManager.PrivateTables.Length;
            this.slider.value = 0;
            // Shows PlayerInfo.chips, the same figure the create check uses. The bracketed hex
            // codes are NGUI colour markup, and N0 adds group separators, e.g. 1234567 shows as
            // 1,234,567 under a culture that uses commas.
            this.yourChipsLabel.text = string.Format("[9EACCC]You have [-]{0:N0}[9EACCC] chips.", this._gameModel.ThisPlayer.PlayerInfo.chips);
            // The end labels show the boots of the entries that slider values 0 and 1 select.
            this.label_sliderMinValue.text = string.Format("{0:N0}", this.privateTablesManager.PrivateTables[0].Boot);
            this.label_sliderMaxValue.text = string.Format("{0:N0}", this.privateTablesManager.PrivateTables[this.privateTablesManager.PrivateTables.Length - 1].Boot);
        }
    }
}
