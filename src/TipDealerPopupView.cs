/*
 * Drives the dealer popup, which has three screens: a summary of the table's current dealer, a
 * tipping screen and a scrolling list of dealers to switch to. Awake finds every widget and builds
 * one list tile per dealer. Start wires the buttons, and ShowScreen chooses which of the three
 * groups is visible. Tips and dealer changes go out through EventDispatcher, and the popup then
 * hides. Update closes the popup on Escape and re-requests every tile's image on a realtime
 * interval.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TeenPatti.Network.Packets;
using UnityEngine;

public class TipDealerPopupView : PopupView
{
    /// <summary>
    /// Seconds between image refreshes in Update, measured against Time.realtimeSinceStartup, so
    /// Time.timeScale does not affect it.
    /// </summary>
    private const int DEALER_IMAGES_UPDATE_INTERVAL = 2;
    GameObject dealerPrefab;
    ButtonEventHandler button_tip;
    ButtonEventHandler button_tippingTip;
    ButtonEventHandler button_tippingCancel;
    ButtonEventHandler button_changeDealer;
    ButtonEventHandler button_plus;
    ButtonEventHandler button_minus;
    ButtonEventHandler button_changeDealerClose;
    ButtonEventHandler button_tipDealerClose;
    ButtonEventHandler button_normalClose;
    EventDispatcher eventDispatcher;
    GameModel gameModel;
    GameView gameView;
    DataManager dataManager;
    GameObject group_normal;
    GameObject group_tipDealer;
    GameObject group_changeDealer;
    GameObject group_normalDealerValues;
    GameObject group_tippingDealerValues;
    UILabel label_tippingAmount;
    private UIScrollView scrollview;
    private UIGrid grid;
    /// <summary>
    /// Dealer Id mapped to its tile under the grid; filled once in PopulateDealers and walked by
    /// UpdateDealerImages.
    /// </summary>
    private Dictionary<int, GameObject> dealerObjects = new Dictionary<int, GameObject>();
    /// <summary>
    /// Tip in chips offered on the tipping screen; the plus and minus buttons keep it at 20 times a
    /// power of two, and Show resets it to 20.
    /// </summary>
    private long currentTipValue = 20;
    /// <summary>
    /// Realtime deadline for the next refresh; it starts at 0, so the first Update refreshes at
    /// once.
    /// </summary>
    private float timeToUpdateDealerImages;

    protected override void Awake()
    {
        base.Awake();
        dealerPrefab = (GameObject) Resources.Load("Game/TipDealer/Group_DealerItem");
        eventDispatcher = GameObject.Find("EventDispatcher").GetComponent<EventDispatcher>();
        gameModel = GameObject.Find("GameModel").GetComponent<GameModel>();
        gameView = GameObject.Find("GameView").GetComponent<GameView>();
        button_changeDealerClose = transform.FindChild("Group_ChangeDealer/Button_Close").GetComponent<ButtonEventHandler>();
        button_tipDealerClose = transform.FindChild("Group_Tipping/Button_Close").GetComponent<ButtonEventHandler>();
        button_normalClose = transform.FindChild("Group_Normal/Button_Close").GetComponent<ButtonEventHandler>();
        group_normal = transform.FindChild("Group_Normal").gameObject;
        button_tip = group_normal.transform.FindChild("Button_Tip").GetComponent<ButtonEventHandler>();
        button_changeDealer = group_normal.transform.FindChild("Button_ChangeDealer").GetComponent<ButtonEventHandler>();
        group_normalDealerValues = group_normal.transform.FindChild("Group_DealerValues").gameObject;

        group_tipDealer = transform.FindChild("Group_Tipping").gameObject;
        group_tippingDealerValues = group_tipDealer.transform.FindChild("Group_DealerValues").gameObject;
        button_tippingTip = group_tipDealer.transform.FindChild("Button_Tip").GetComponent<ButtonEventHandler>();
        button_tippingCancel = group_tipDealer.transform.FindChild("Button_Cancel").GetComponent<ButtonEventHandler>();
        button_plus = group_tipDealer.transform.FindChild("Button_Plus").GetComponent<ButtonEventHandler>();
        button_minus = group_tipDealer.transform.FindChild("Button_Minus").GetComponent<ButtonEventHandler>();
        label_tippingAmount = group_tipDealer.transform.FindChild("Label_TippingAmount").GetComponent<UILabel>();
        group_changeDealer = transform.FindChild("Group_ChangeDealer").gameObject;
        scrollview = group_changeDealer.transform.FindChild("Scrollview").GetComponent<UIScrollView>();
        grid = scrollview.transform.FindChild("Grid").GetComponent<UIGrid>();
        dataManager = FindObjectOfType<DataManager>();
        // Must come after grid and dataManager are assigned above, because tiles are created under
        // grid from DealerManager's ordered list.
        PopulateDealers();
        gameView.RemoveCameraFromScreen(gameObject);
    }

    private void PopulateDealers()
    {
        foreach (DealerTemplatePacketData dealer in dataManager.DealerManager.DealersInOrder)
        {
            GameObject dealerGo = NGUITools.AddChild(grid.gameObject, dealerPrefab);
            dealerGo.transform.localScale = Vector3.one;
            // Copying the id into a per-iteration local gives each click closure its own dealer id
            // rather than a shared loop variable.
            int callbackId = dealer.Id;
            dealerGo.GetComponentInChildren<ButtonEventHandler>().Clicked += () => ClickedDealerWithId(callbackId);
            dealerGo.transform.FindChild("Label_Name").GetComponent<UILabel>().text = dealer.Name;
            // The texture comes back through a callback that captures dealerGo, so it lands on
            // this tile.
            dataManager.DealerManager.GetDealerImageById(dealer.Id, texture =>
            {
                dealerGo.transform.FindChild("Sprite_Image").GetComponent<UITexture>().mainTexture = texture;
            });
            // CostType 0 gets the chip tag and any other value the gold tag; n0 adds group
            // separators, e.g. a cost of 25000 shows as 25,000 after the tag.
            dealerGo.transform.FindChild("Label_Price").GetComponent<UILabel>().text = String.Format("{0}{1:n0}", dealer.CostType == 0 ? "[-Chip-] " : "[-Gold-]", dealer.Cost);
            // Dictionary.Add throws if two dealers share an Id.
            dealerObjects.Add(dealer.Id, dealerGo);
        }
        ResetScrollviewPos();
    }

    private void UpdateDealerImages()
    {
        // Repeats the image request for every tile; Update calls this every
        // DEALER_IMAGES_UPDATE_INTERVAL seconds.
        foreach (KeyValuePair<int, GameObject> dealer in dealerObjects)
        {
            dataManager.DealerManager.GetDealerImageById(dealer.Key, texture =>
            {
                dealer.Value.transform.FindChild("Sprite_Image").GetComponent<UITexture>().mainTexture = texture;
            });
        }
    }

    private void RepositionDealers()
    {
        StartCoroutine(RepositionDealersCo());
    }

    private IEnumerator RepositionDealersCo()
    {
        // Layout waits a fixed step after ShowScreen activates the list group.
        yield return new WaitForFixedUpdate();
        grid.Reposition();
    }

    private void ResetScrollviewPos()
    {
        StartCoroutine(ResetScrollviewPosCo());
    }

    private IEnumerator ResetScrollviewPosCo()
    {
        // The grid is laid out first and the scroll view is reset a step later, so the reset works
        // from the repositioned tiles.
        yield return new WaitForFixedUpdate();
        grid.Reposition();
        yield return new WaitForFixedUpdate();
        scrollview.ResetPosition();
    }

    private void ClickedDealerWithId(int id)
    {
        // The popup closes right after the request is dispatched and does not wait for any reply.
        eventDispatcher.ChangeDealer(id);
        Hide();
    }

    void Start()
    {
        // Handlers are attached in Start, after Awake has found every button.
        button_changeDealerClose.Clicked += Hide;
        button_tipDealerClose.Clicked += Hide;
        button_normalClose.Clicked += Hide;
        button_tippingTip.Clicked += () =>
        {
            // Sends whatever amount plus and minus have set, then closes.
            eventDispatcher.TipDealer(currentTipValue);
            Hide();
        };

        button_tip.Clicked += () => ShowScreen(1);
        button_tippingCancel.Clicked += () => ShowScreen(0);
        button_changeDealer.Clicked += () => ShowScreen(2);

        button_plus.Clicked += () =>
        {
            // Doubling is undone if the tip would exceed the player's chips or 500,000,000; e.g.
            // with 100 chips: 20, 40, 80, then 160 is halved back to 80.
            currentTipValue *= 2;
            if (currentTipValue > gameModel.ThisPlayer.PlayerInfo.chips || currentTipValue > 500000000)
            {
                currentTipValue /= 2;
            }
            label_tippingAmount.text = String.Format("{0:n0}", currentTipValue);
        };

        button_minus.Clicked += () =>
        {
            // Halving below the minimum is undone: 20 becomes 10, which is under 20, so it goes
            // back to 20.
            currentTipValue /= 2;
            if (currentTipValue < 20)
            {
                currentTipValue *= 2;
            }
            label_tippingAmount.text = String.Format("{0:n0}", currentTipValue);
        };
    }

    void Update()
    {
        // Escape also closes the popup; Unity reports the Android back key as this key.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Hide();
        }
        if (timeToUpdateDealerImages < Time.realtimeSinceStartup)
        {
            // The next deadline is set before refreshing, so it is always two realtime seconds
            // after this frame.
            timeToUpdateDealerImages = Time.realtimeSinceStartup + DEALER_IMAGES_UPDATE_INTERVAL;
            UpdateDealerImages();
        }
    }

    public override void Show()
    {
        base.Show();
        // Every opening starts on the summary screen. The tip is reset to its 20-chip minimum
        // before the tipping screen can show it.
        ShowScreen(0);
        currentTipValue = 20;
    }

    /// <summary>
    /// 0 is the summary, 1 the tipping screen and 2 the dealer list. Each case activates one group
    /// and hides the other two; any other number changes nothing.
    /// </summary>
    private void ShowScreen(int number)
    {
        switch (number)
        {
            case 0:
                // Image and name are filled only when the table has a dealer id above 0; otherwise
                // these widgets keep what they showed before. The name is looked up in Dealers by
                // that id.
                if (gameModel.Table.DealerId > 0)
                {
                    dataManager.DealerManager.GetDealerImageById(gameModel.Table.DealerId, texture =>
                    {
                        group_normalDealerValues.transform.FindChild("Sprite_Image").GetComponent<UITexture>().mainTexture = texture;
                    });
                    group_normalDealerValues.transform.FindChild("Label_Name").GetComponent<UILabel>().text = dataManager.DealerManager.Dealers[gameModel.Table.DealerId].Name;
                }
                group_normalDealerValues.transform.FindChild("Label_BootValue").GetComponent<UILabel>().text = String.Format("Boot value: {0:n0}", gameModel.Table.GameConfig.boot);
                // Hours and Minutes are the span's components, not totals. A dealer started 1 h 30
                // m ago shows 1 hour, and one started 45 m ago shows 45 minutes. The start time is
                // compared against UtcNow.
                TimeSpan timeDifference = DateTime.UtcNow.Subtract(gameModel.Table.DealerStartTime);
                if (timeDifference.Hours >= 1)
                {
                    group_normalDealerValues.transform.FindChild("Label_DealingSince").GetComponent<UILabel>().text = String.Format("Dealing since {0:n0} hours ago", timeDifference.Hours);
                }
                else
                {
                    group_normalDealerValues.transform.FindChild("Label_DealingSince").GetComponent<UILabel>().text = String.Format("Dealing since {0:n0} minutes ago", timeDifference.Minutes);
                }

                group_normal.SetActive(true);
                group_tipDealer.SetActive(false);
                group_changeDealer.SetActive(false);
                break;

            case 1:
                if (gameModel.Table.DealerId > 0)
                {
                    dataManager.DealerManager.GetDealerImageById(gameModel.Table.DealerId, texture =>
                    {
                        group_tippingDealerValues.transform.FindChild("Sprite_Image").GetComponent<UITexture>().mainTexture = texture;
                    });
                    group_tippingDealerValues.transform.FindChild("Label_Name").GetComponent<UILabel>().text = dataManager.DealerManager.Dealers[gameModel.Table.DealerId].Name;
                }
                group_tippingDealerValues.transform.FindChild("Label_BootValue").GetComponent<UILabel>().text = String.Format("Boot value: {0:n0}", gameModel.Table.GameConfig.boot);
                TimeSpan timeDifference2 = DateTime.UtcNow.Subtract(gameModel.Table.DealerStartTime);
                if (timeDifference2.Hours >= 1)
                {
                    group_tippingDealerValues.transform.FindChild("Label_DealingSince").GetComponent<UILabel>().text = String.Format("Dealing since {0:n0} hours ago", timeDifference2.Hours);
                }
                else
                {
                    group_tippingDealerValues.transform.FindChild("Label_DealingSince").GetComponent<UILabel>().text = String.Format("Dealing since {0:n0} minutes ago", timeDifference2.Minutes);
                }

                // Writes the current tip so the label matches currentTipValue whenever this screen
                // opens.
                label_tippingAmount.text = String.Format("{0:n0}", currentTipValue);
                group_normal.SetActive(false);
                group_tipDealer.SetActive(true);
                group_changeDealer.SetActive(false);
                break;

            case 2:
                group_normal.SetActive(false);
                group_tipDealer.SetActive(false);
                group_changeDealer.SetActive(true);
                // Tiles are laid out only after their group is active.
                RepositionDealers();
                break;
        }
    }

    public override void Hide()
    {
        base.Hide();
    }
}
