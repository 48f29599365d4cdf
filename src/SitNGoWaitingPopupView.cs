/*
 * Shows a sit-and-go waiting room. Show takes a template and the seated players, works out up to
 * three prize amounts from each reward percentage of the full pool, and fills a fixed set of seat
 * widgets. Awake must run before Show, because it looks up the labels, grids and seat containers
 * that Show writes to, and it wires the earn-chips and back buttons. Each seat is a
 * WaitingPlayerContainer that either shows a seated player's avatar and name or goes back to an
 * empty card-back look. Show redraws the waiting text, prizes and seats from its arguments each
 * time it is called.
 */
using UnityEngine;
using TeenPatti.Network.Packets;
using TeenPatti.Tapjoy;

/// <summary>
/// Waiting room: shows remaining seats, prize payouts and the players already seated.
/// </summary>
public class SitNGoWaitingPopupView : PopupView
{
    private TapjoyService tapjoyService;
    private EventDispatcher eventDispatcher;
    private GameView gameView;

    private WaitingPlayerContainer[] waitingPlayers;
    private UIGrid waitingPlayersGrid;
    private ButtonEventHandler button_earnChips;
    private ButtonEventHandler button_back;
    private UILabel label_waitingForPlayers;
    private UIGrid grid_prizes;
    private UILabel label_firstPrize;
    private UILabel label_secondPrize;
    private UILabel label_thirdPrize;

    public void Show(SngTemplatePD template, SngWaitingPlayerInfo[] players)
    {
        base.Show();

        // The list already includes the local player.
        int numPlayersWaitingFor = template.playerCnt - players.Length;
        // Example: a 6-player template with 4 players in the list shows "Waiting for 2 more
        // player(s) to join".
        label_waitingForPlayers.text = string.Format("Waiting for {0} more player(s) to join", numPlayersWaitingFor);
        long[] prizes = new long[3];
        for (int i = 0; i < template.winnerRewards.Length; i++)
        {
            if (i < template.winnerRewards.Length)
            {
                // Rewards are whole percentages of playerCnt times buyInValue, and the fee is not
                // part of the pool. Example: a reward of 30 with 5 players at a 2,000 buy-in gives
                // 0.3 × 10,000 = 3,000.
                float percentage = (float)template.winnerRewards[i] / 100.0f;
                prizes[i] = Mathf.FloorToInt(percentage * (template.playerCnt * template.buyInValue));
            }
        }

        // A place with no reward entry, or a reward that comes to zero, gets an empty string.
        label_firstPrize.text = string.Format("{0}",
            prizes[0] > 0 ? string.Format("1st: [FFE680]{0}", UIHudHandler.ReturnPrettyChipsString2(long.Parse(prizes[0].ToString()), false)) : string.Empty);

        label_secondPrize.text = string.Format("{0}",
            prizes[1] > 0 ? string.Format("2nd: [FFE680]{0}", UIHudHandler.ReturnPrettyChipsString2(long.Parse(prizes[1].ToString()), false)) : string.Empty);

        label_thirdPrize.text = string.Format("{0}",
            prizes[2] > 0 ? string.Format("3rd: [FFE680]{0}", UIHudHandler.ReturnPrettyChipsString2(long.Parse(prizes[2].ToString()), false)) : string.Empty);

        // Empty places are hidden, and the grid is repositioned so the rest close up.
        label_firstPrize.gameObject.SetActive(prizes[0] > 0);
        label_secondPrize.gameObject.SetActive(prizes[1] > 0);
        label_thirdPrize.gameObject.SetActive(prizes[2] > 0);

        grid_prizes.Reposition();


        // Fill in the other players that are there waiting (it includes the player as well)
        int index = 0;
        foreach (WaitingPlayerContainer container in waitingPlayers)
        {
            // Slots past playerCnt are hidden; seated players fill from the start and the rest are
            // reset.
            container.gameObject.SetActive(index < template.playerCnt);
            if (index < players.Length)
            {
                // Seats take the players in the order of the players array.
                waitingPlayers[index].UpdatePlayerInfo(players[index].avatarId, players[index].userName);
            }
            else
            {
                waitingPlayers[index].Reset();
            }
            index++;
        }
        // Lays the seats out again after their active states change above.
        waitingPlayersGrid.Reposition();
    }

    private void Awake()
    {
        base.Awake();
        tapjoyService = FindObjectOfType<TapjoyService>();
        eventDispatcher = FindObjectOfType<EventDispatcher>();
        gameView = FindObjectOfType<GameView>();

        // The seat containers are built here, before the button and label lookups below.
        SetupWaitingPlayers();

        button_earnChips = transform.FindChild("Button_EarnChips").GetComponent<ButtonEventHandler>();
        button_back = transform.FindChild("Button_Back").GetComponent<ButtonEventHandler>();
        label_waitingForPlayers = transform.FindChild("Label_WaitingForPlayers").GetComponent<UILabel>();
        grid_prizes = transform.FindChild("Group_PrizePayouts/Grid_Prizes").GetComponent<UIGrid>();
        label_firstPrize = transform.FindChild("Group_PrizePayouts/Grid_Prizes/Label_1").GetComponent<UILabel>();
        label_secondPrize = transform.FindChild("Group_PrizePayouts/Grid_Prizes/Label_2").GetComponent<UILabel>();
        label_thirdPrize = transform.FindChild("Group_PrizePayouts/Grid_Prizes/Label_3").GetComponent<UILabel>();

        RegisterEvents();

        gameView.RemoveCameraFromScreen(this.gameObject);
    }

    private void SetupWaitingPlayers()
    {
        waitingPlayersGrid = transform.FindChild("Group_Players").GetComponent<UIGrid>();
        int index = 0;
        // Exactly five slots: more than five children under Group_Players would overflow the
        // array.
        waitingPlayers = new WaitingPlayerContainer[5];
        foreach (Transform child in transform.FindChild("Group_Players")) {
            // Slots are filled in the order of the Group_Players children, so that order is the
            // seat order on screen. Each child needs Sprite_Avatar, Label_Name and Sprite_Bg
            // children.
            waitingPlayers[index++] = new WaitingPlayerContainer(child.gameObject,
                child.FindChild("Sprite_Avatar").GetComponent<UITexture>(),
                child.FindChild("Label_Name").GetComponent<UILabel>(),
                child.FindChild("Sprite_Bg").GetComponent<UISprite>());
        }
    }

    private void RegisterEvents()
    {
        // These handlers are added only in Awake, so each button gets one subscription for each
        // instance.
        button_earnChips.Clicked += () =>
        {
            // Opens the Tapjoy offer wall, where the player can earn chips.
            tapjoyService.ShowOfferWall();
        };

        button_back.Clicked += () =>
        {
            // Back leaves the match on the server, not just the popup.
            eventDispatcher.LeaveSngMatch();
        };
    }

    /// <summary>
    /// Wraps one seat view; Reset shows a card back, UpdatePlayerInfo a player background.
    /// </summary>
    private class WaitingPlayerContainer
    {
        private DataManager dataManager;

        private UITexture sprite_avatar;
        private UILabel label_name;
        private UISprite sprite_bg;

        public WaitingPlayerContainer(GameObject go, UITexture avatar, UILabel name, UISprite bg)
        {
            // Each container looks up the DataManager once, when it is built, and uses it later to
            // load avatars.
            dataManager = FindObjectOfType<DataManager>();

            gameObject = go;
            sprite_avatar = avatar;
            label_name = name;
            sprite_bg = bg;
        }

       public GameObject gameObject { get; private set; }

       public void Reset()
       {
           // Clearing the texture and the name means a seat used in an earlier Show no longer
           // shows that player.
           sprite_avatar.mainTexture = null;
           label_name.text = string.Empty;
           sprite_bg.spriteName = "CARDBACK";
       }

       public void UpdatePlayerInfo(int avatarId, string name)
       {
           // The avatar texture is set in the callback, whenever the AvatarManager supplies it.
           // The name and background change right away.
           dataManager.AvatarManager.GetAvatarImageById(avatarId, true, (texture) =>
           {
               sprite_avatar.mainTexture = texture;
           });
           label_name.text = name;
           sprite_bg.spriteName = "SngWaitingBg";
       }
    }
}
