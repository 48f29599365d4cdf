/*
 * Lets the player browse gameModel.SngTemplates with a slider, optionally narrowed by a
 * player-count dropdown, and join the selected template. The nested SliderController maps slider
 * positions and filters to a template index and raises OnChanged. SetPopupValues turns that index
 * into buy-in, fee and prize labels, stores the template id, and shows Play Now or Buy Chips by
 * comparing the cost with the player's chips or gold. Show resets the filter to Any and moves the
 * slider to a template that half the player's chips can cover. Chip or gold updates re-run the
 * current selection.
 */
using System.Collections.Generic;
using UnityEngine;
using TeenPatti.Network.Packets;

public class SitNGoPopupView : PopupView
{
    private GameView gameView;
    private EventDispatcher eventDispatcher;
    private GameModel gameModel;
    private PrivateTablesManager privateTablesManager;

    private ButtonEventHandler button_close;
    private ButtonEventHandler button_playNow;
    private ButtonEventHandler button_buyChips;

    private UILabel label_prizes;
    private UILabel label_numPlayers;
    private UILabel label_buyInAndFee;
    private UILabel label_buyInAndFeeText;

    private PopupView itemsPopup;
    private static readonly int MAX_NUMBER_PLAYERS = 9;
    private GameObject loadingCircle;

    private int numOfPlayersSelected = -1;

    private UIPopupList popupList_players;

    private SliderController sliderController;

    protected override void Awake()
    {
        base.Awake();

        eventDispatcher = FindObjectOfType<EventDispatcher>();
        privateTablesManager = FindObjectOfType<DataManager>().PrivateTablesManager;
        gameModel = FindObjectOfType<GameModel>();
        gameView = FindObjectOfType<GameView>();

        button_close = transform.FindChild("Button_Close").GetComponent<ButtonEventHandler>();
        button_playNow = transform.FindChild("Button_PlayNow").GetComponent<ButtonEventHandler>();
        button_buyChips = transform.FindChild("Button_BuyChips").GetComponent<ButtonEventHandler>();

        label_prizes = transform.FindChild("Group_Prizes/Label_Prizes").GetComponent<UILabel>();
        label_numPlayers = transform.FindChild("Group_Players/Label_Selection").GetComponent<UILabel>();
        label_buyInAndFee = transform.FindChild("Group_BuyInAndFee/Label_BuyInAndFee").GetComponent<UILabel>();
        label_buyInAndFeeText = transform.FindChild("Group_BuyInAndFee/Label_BuyInAndFeeText").GetComponent<UILabel>();

        popupList_players = transform.FindChild("Group_Players/Sprite_Bg").GetComponent<UIPopupList>();

        // The controller keeps the same list object as gameModel.SngTemplates, so the indexes it
        // reports are valid in SetPopupValues, which reads gameModel.SngTemplates directly.
        sliderController = new SliderController(gameModel.SngTemplates, transform.FindChild("PrivateTableSlider").GetComponent<UISlider>());
        sliderController.OnChanged += OnSliderChanged;
        sliderController.OnReset += OnSliderReset;

        itemsPopup = GameObject.Find("PlayNowItemsPopup").GetComponent<PopupView>();
        loadingCircle = FindObjectOfType<PlayNowScreenView>().loadingCircle;

        gameView.RemoveCameraFromScreen(this.gameObject);
    }

    private void Start()
    {
        // Dropdown entries are "Any" followed by each distinct player count in template order;
        // Contains skips repeats.
        popupList_players.items.Clear();
        popupList_players.items.Add(string.Format("Any"));
        foreach (SngTemplatePD template in gameModel.SngTemplates)
        {
            string num = string.Format("{0}", template.playerCnt);
            if (!popupList_players.items.Contains(num))
            {
                popupList_players.items.Add(num);
            }
        }

        popupList_players.onChange.Add(new EventDelegate(() =>
        {
            // "Any" maps to filter -1, which the controller treats as no filter; every other entry
            // was built from an integer in Start, so int.Parse reads it back.
            if (popupList_players.value == "Any")
            {
                label_numPlayers.text = popupList_players.value;
                sliderController.SetPlayerFilter(-1);
            }
            else
            {
                label_numPlayers.text = popupList_players.value;
                sliderController.SetPlayerFilter(int.Parse(popupList_players.value));
            }
        }));

        button_close.Clicked += Hide;
        button_playNow.Clicked += () =>
        {
            // Joins with the id last stored by SetPopupValues; the slider is not read again here.
            eventDispatcher.JoinSngMatch(sliderController.currentTemplateId);
        };
        button_buyChips.Clicked += () =>
        {
            gameView.ShowBuyChipsPopup("buychips", "SitNGoPopup");
        };
        // A balance change re-runs the slider's current position, so the Play Now or Buy Chips
        // choice matches the new chips or gold.
        eventDispatcher.UpdatedChips += () =>
        {
            sliderController.Refresh();
        };
        eventDispatcher.UpdatedGold += () =>
        {
            sliderController.Refresh();
        };
    }

    /// <summary>
    /// Turns slider drags, Refresh, filter changes and Reset into a template index. Each path ends
    /// by invoking OnChanged with the chosen index.
    /// </summary>
    private class SliderController
    {
        private int playerFilter;
        /// <summary>
        /// Last index accepted by GetIndexFromSliderValue; it starts at 0 and is kept when a drag
        /// lands on a template that the filter excludes.
        /// </summary>
        private int pastSliderValue;

        public SliderController(List<SngTemplatePD> templates, UISlider slider)
        {
            this.currentTemplates = templates;
            this.slider = slider;

            // The handler is added before the slider is zeroed, but Awake subscribes OnChanged
            // only after the constructor returns, so nothing reaches the popup during
            // construction.
            this.slider.onChange.Add(new EventDelegate(() =>
            {
                UpdateSlider(true);
            }));
            slider.value = 0;

            playerFilter = -1;
        }

        public UISlider slider { get; private set; }
        public List<SngTemplatePD> currentTemplates { get; private set; }
        public int currentTemplateId { get; private set; }
        public System.Action<int> OnChanged;
        public System.Action OnReset;

        public void SetCurrentTemplateId(int id)
        {
            currentTemplateId = id;
        }

        public void Refresh()
        {
            Debug.Log("Refreshing slider");
            UpdateSlider(true);   
        }

        /// <summary>
        /// OnReset sets the dropdown back to Any; after that the filter is cleared here and the
        /// slider is moved according to chips.
        /// </summary>
        public void Reset(long chips)
        {
            if (this.OnReset != null)
                this.OnReset.Invoke();
            playerFilter = -1;
   

            UpdateSliderToDefaultPosition(chips);
        }

        public void SetPlayerFilter(int filter)
        {
            playerFilter = filter;

            UpdateSlider(false);
        }

        private void UpdateSlider(bool fromMove)
        {
            int index = 0;
            if (fromMove)
            {
                index = GetIndexFromSliderValue();
            }
            else
            {
                // With a filter set, the slider jumps to the first matching template, e.g. index 3
                // of 5 templates sets the value to 3 / 4 = 0.75.
                index = GetIndexFromFilter();
                // With a single template the slider stays at zero.
                slider.value = currentTemplates.Count > 1 ? (float)index / (currentTemplates.Count - 1) : 0f;
            }
            if (OnChanged != null)
                OnChanged.Invoke(index);
        }

        private void UpdateSliderToDefaultPosition(long chips)
        {
            int index = 0;
            index = GetIndexFromPlayerChips(chips);

            slider.value = currentTemplates.Count > 1 ? (float)index / (currentTemplates.Count - 1) : 0f;

            if (OnChanged != null)
                OnChanged.Invoke(index);
        }

        private int GetIndexFromSliderValue()
        {
            int pastIndex = pastSliderValue;

            // Maps the value to an index by flooring, e.g. 5 templates and value 0.6 give
            // floor(0.6 * 4) = 2; only a value of 1 reaches the last index.
            int newIndex = Mathf.FloorToInt(slider.value * (currentTemplates.Count - 1));
            // When a filter is active and the template under the handle has another player count,
            // the previous index is returned, while slider.value stays where it was dragged.
            if (playerFilter != -1 && currentTemplates[newIndex].playerCnt != playerFilter)
            {
                // Revert back
                newIndex = pastIndex;
            }

            pastSliderValue = newIndex;
            return newIndex;
        }

        private int GetIndexFromFilter()
        {
            // With no filter, or when no template matches it, index 0 is returned.
            int newIndex = 0;
            if (playerFilter != -1)
            {
                for (int i=0; i<currentTemplates.Count; i++)
                {
                    if (currentTemplates[i].playerCnt == playerFilter)
                    {
                        newIndex = i;
                        break;
                    }
                }
            }
            return newIndex;
        }

        private int GetIndexFromPlayerChips(long chips)
        {
            // Only half the player's chips count as affordable, e.g. 10,000 chips allow buy-ins up
            // to 5,000.
            float maxChipsAccessible = chips / 2.0f;

            // Assume that the templates are sorted descendingly
            int newIndex = 0;
            // Scans from the last index down and takes the first chip-priced (buyInType 0)
            // template within that limit, so the highest such index wins; gold-priced templates
            // are skipped, and 0 is the fallback.
            for (int i=currentTemplates.Count - 1; i>=0; i--)
            {
                if (currentTemplates[i].buyInType == 0 && currentTemplates[i].buyInValue <= maxChipsAccessible)
                {
                    newIndex = i;
                    break;
                }
            }
            return newIndex;
        }
    }

    private void OnSliderChanged(int index)
    {
        SetPopupValues(index);
    }

    private void OnSliderReset()
    {
        popupList_players.value = "Any";
    }

    private void SetPopupValues(int templateIndex)
    {
        SngTemplatePD template = gameModel.SngTemplates[templateIndex];
        sliderController.SetCurrentTemplateId(template.id);

        string unitSymbol = template.buyInType == 0 ? "[-Chip-][8C96FF]" : "[-Gold-][FFE680]";
        // " and Fee" here, and the "+ fee" part below, appear only when fee is positive.
        label_buyInAndFeeText.text = string.Format("{0}{1}", "Buy-in", template.fee > 0 ? " and Fee" : string.Empty);
        label_buyInAndFee.text = string.Format("{0}{1}",
            UIHudHandler.ReturnPrettyChipsString(template.buyInValue),
            template.fee > 0 ? " + " + UIHudHandler.ReturnPrettyChipsString(template.fee) : string.Empty);

        long[] prizes = new long[3];
        // Each reward is a percentage of the pool playerCnt * buyInValue, e.g. 6 players at 1,000
        // with a reward of 50 give 0.5 * 6,000 = 3,000.
        for (int i = 0; i < template.winnerRewards.Length; i++)
        {
            if (i < template.winnerRewards.Length)
            {
                float percentage = (float)template.winnerRewards[i] / 100.0f;
                prizes[i] = Mathf.FloorToInt(percentage * (template.playerCnt * template.buyInValue));
            }
        }
        // A place with a zero prize prints nothing, so a template with one reward shows only the
        // 1st prize.
        label_prizes.text = string.Format("Prizes:  1st:   [FFE680]{0}    [-]{1}    [-]{2}",
            prizes[0] > 0 ? UIHudHandler.ReturnPrettyChipsString2(long.Parse(prizes[0].ToString()), false) : string.Empty,
            prizes[1] > 0 ? string.Format("2nd: [FFE680]{0}", UIHudHandler.ReturnPrettyChipsString2(long.Parse(prizes[1].ToString()), false)) : string.Empty,
            prizes[2] > 0 ? string.Format("3rd: [FFE680]{0}", UIHudHandler.ReturnPrettyChipsString2(long.Parse(prizes[2].ToString()), false)) : string.Empty);

        // buyInType 0 is checked against chips and any other type against gold, with the fee
        // included; exactly one of Play Now and Buy Chips is shown.
        if (template.buyInType == 0)
        {
            bool showPlayNow = gameModel.ThisPlayer.PlayerInfo.chips >= template.buyInValue + template.fee;
            button_playNow.gameObject.SetActive(showPlayNow);
            button_buyChips.gameObject.SetActive(!showPlayNow);
        }
        else
        {
            bool showPlayNow = gameModel.ThisPlayer.Gold >= template.buyInValue + template.fee;
            button_playNow.gameObject.SetActive(showPlayNow);
            button_buyChips.gameObject.SetActive(!showPlayNow);
        }
    }

    public override void Show()
    {
        base.Show();
        // Reset always uses the player's chips, even when gold-priced templates exist, to choose
        // the start position.
        sliderController.Reset(gameModel.ThisPlayer.PlayerInfo.chips);
    }
}
