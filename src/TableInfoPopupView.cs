/*
 * Shows a table's rules in a popup. Awake caches the child labels by name and subscribes Hide to
 * the close button, so SetValues only works after Awake. Closing goes through Hide, whether from
 * the button or from Escape in Update: Hide raises OnClosedEvent, plays a click, and then hides
 * through the base class. SetValues writes rule sentences from strings that are already formatted.
 * It then switches to a sit-n-go layout, showing buy-in and win amount, when the model has a
 * current template id.
 */
using System;
using UnityEngine;

public class TableInfoPopupView : PopupView
{

    private GameView gameView;
    private GameModel gameModel;
    private ButtonEventHandler closeButton;
    private UILabel titleBootAmount;
    private UILabel maximumBlinds;
    private UILabel maximumChal;
    private UILabel potLimit;
    private UILabel gameId;
    
    private UILabel label_gameType;
    private UILabel label_gameDescription;
    private UISprite sprite_gameType;

    private UISprite sprite_lineDivider;
    private UILabel label_buyInValue;
    private UILabel label_winAmount;

    private GameObject group_gameTypeHeader;
    private GameObject group_sitNGoHeader;

    event Action OnClosedEvent;

    /// <summary>
    /// The base Awake runs before the lookups. If any named child is missing, FindChild returns
    /// null and the GetComponent call throws a NullReferenceException.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        gameView = UnityEngine.Object.FindObjectOfType<GameView>();
        gameModel = UnityEngine.Object.FindObjectOfType<GameModel>();

        closeButton = transform.FindChild("CloseButton").GetComponent<ButtonEventHandler>();
        titleBootAmount = transform.FindChild("TitleBootAmount").GetComponent<UILabel>();
        maximumBlinds = transform.FindChild("MaximumBlinds").GetComponent<UILabel>();
        maximumChal = transform.FindChild("MaximumChal").GetComponent<UILabel>();
        potLimit = transform.FindChild("PotLimit").GetComponent<UILabel>();

        label_gameType = transform.Find("Group_GameType/Label_GameType").GetComponent<UILabel>();
        label_gameDescription = transform.Find("Group_GameType/Label_Description").GetComponent<UILabel>();
        sprite_gameType = transform.Find("Group_GameType/Sprite_GameType").GetComponent<UISprite>();
        gameId = transform.FindChild("GameId").GetComponent<UILabel>();

        sprite_lineDivider = transform.FindChild("Sprite_LineDivider").GetComponent<UISprite>();
        label_buyInValue = transform.FindChild("Label_BuyInValue").GetComponent<UILabel>();
        label_winAmount = transform.FindChild("Label_WinAmount").GetComponent<UILabel>();

        group_gameTypeHeader = transform.FindChild("Group_GameType").gameObject;
        group_sitNGoHeader = transform.FindChild("Group_SitNGo").gameObject;

        gameView.RemoveCameraFromScreen(this.gameObject);
        // The close button reuses Hide, so the button and the Escape key take the same close path.
        closeButton.Clicked += Hide;
    }

    public override void Hide()
    {

        // The null check is needed because raising an event with no subscribers throws.
        if (OnClosedEvent != null)
        {
            OnClosedEvent();
        }
        gameView.AudioPlayer.PlayAudio("Click", false, false, 0);
        base.Hide();
    }

    public void SetValues(string boot, string blinds, string maxBet, string potLimit, string gameId, bool isLimited, TeenPatti.Game.TeenPattiGameType gameType)
    {
        titleBootAmount.text = "On this table the boot amount is "+ boot + ".";
        maximumBlinds.text = "You can play maximum " + blinds + " blinds. After that you will see your cards automatically.";
        maximumChal.text = "You can play chaal of maximum " + maxBet + " chips.";
        this.potLimit.text = "Pot limit is " + potLimit + " chips. When pot limit is reached, each player will be forced to show cards and result will be declared.";
        // Colour and font size are reset on every call because the no-limit branch changes them.
        // Without this reset, a limited table shown after a no-limit one would keep the red
        // 18-point text.
        this.potLimit.color = Color.white;
        this.potLimit.fontSize = 14;

        if (!isLimited)
        {
            // On a no-limit table both the pot-limit and chaal sentences written above are
            // replaced.
            this.potLimit.text = "This is a No Limit Table. Bet responsibly.";
            this.potLimit.color = Color.red;
            this.potLimit.fontSize = 18;

            maximumChal.text = "There is no maximum Chaal on this table.";
        }
        this.gameId.text = "Game ID: " + gameId;

        SetGameType(gameType);

        // The buy-in and win labels are cleared and the headers go back to the normal layout
        // before the sit-n-go check. This keeps values from an earlier sit-n-go table from
        // carrying over.
        label_buyInValue.text = string.Empty;
        label_winAmount.text = string.Empty;
        group_gameTypeHeader.SetActive(true);
        group_sitNGoHeader.SetActive(false);

        // An id above zero selects sit-n-go mode. The loop takes the first template in
        // SngTemplates whose id matches.
        if (gameModel.CurrentSngTemplateId > 0) {
            group_gameTypeHeader.SetActive(false);
            group_sitNGoHeader.SetActive(true);

            TeenPatti.Network.Packets.SngTemplatePD template = null;
            foreach (TeenPatti.Network.Packets.SngTemplatePD item in gameModel.SngTemplates) {
                if (item.id == gameModel.CurrentSngTemplateId) {
                    template = item;
                    break;
                }
            }

            sprite_lineDivider.gameObject.SetActive(true);

            long potAmount = 0;
            // Dividing by 100.0f turns the first reward percentage into a fraction, and FloorToInt
            // rounds down. For example, a reward of 50 with 5 players and a buy-in of 1000 gives
            // 0.5 × 5000 = 2500.
            float potPercentageForWinner = template.winnerRewards[0] / 100.0f;
            potAmount = Mathf.FloorToInt(potPercentageForWinner * (template.playerCnt * template.buyInValue));

            // A buyInType of 0 selects the chip tag; any other value selects the gold tag.
            string buyInType = template.buyInType == 0 ? "[-Chip-]" : "[-Gold-]";
 
            // The n0 format adds group separators and drops decimals, so 2500 shows as "2,500" in
            // cultures that use commas.
            label_buyInValue.text = string.Format("Buy-In Value: {0}{1:n0}", buyInType, template.buyInValue);
            label_winAmount.text = string.Format("Win Amount: {0}{1:n0}", buyInType, potAmount);

            // This replaces the boot sentence written at the top of the method.
            titleBootAmount.text = string.Format("For this Table, Boot Amount: {0:n0} and Win Amount: {1:n0}", gameModel.Table.GameConfig.boot, potAmount);
            gameId = gameModel.Table.GameId.ToString();
        } else {
            sprite_lineDivider.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Values not listed here leave the sprite and labels from the previous call unchanged.
    /// </summary>
    private void SetGameType (TeenPatti.Game.TeenPattiGameType gameType) {
        switch (gameType) {
            case TeenPatti.Game.TeenPattiGameType.TEENPATTI:
                sprite_gameType.spriteName = "GameModeNormal";
                label_gameType.text = "3 CARD NORMAL";
                label_gameDescription.text = "Normal 3 card Teenpatti";
                break;
            case TeenPatti.Game.TeenPattiGameType.BEST_OF_FOUR:
                sprite_gameType.spriteName = "GameModeFourCard";
                label_gameType.text = "4 CARD TEENPATTI";
                label_gameDescription.text = "Ignore 1 card";
                break;
            case TeenPatti.Game.TeenPattiGameType.MUFLIS:
                sprite_gameType.spriteName = "GameModeMuflis";
                label_gameType.text = "MUFLIS";
                label_gameDescription.text = "Lowest cards are ranked the highest";
                break;
            case TeenPatti.Game.TeenPattiGameType.ROYAL_TEENPATTI:
                sprite_gameType.spriteName = "GameModeRoyal";
                label_gameType.text = "ROYAL TEENPATTI";
                label_gameDescription.text = "Royal Teenpatti is played with a 20 card deck (10 and above)";
                break;
            case TeenPatti.Game.TeenPattiGameType.IMAGINE_ONE:
                sprite_gameType.spriteName = "GameModeTwoCard";
                label_gameType.text = "2 CARD (IMAGINE 1)";
                label_gameDescription.text = "Imagine the third card";
                break;
        }
    }

    private void Update()
    {

        // Escape closes the popup the same way as the close button does.
        if (Input.GetKeyDown(KeyCode.Escape))
        { 
            Hide();
        }

    }

    public override void Show()
    {
        base.Show();
    }

}
