/*
 * Shows a popup listing the table themes from ThemeManager, lets the player pick one, and shows
 * its image, name, unlock level and cost. The grid is rebuilt when ThemeManager raises
 * OnThemeListPopulated, or when the popup is re-enabled and the manager holds more themes than
 * there are buttons; the rebuild first destroys the old buttons, then makes one button per theme.
 * Clicking a button runs OnClickedTheme, which records the selection and sets the lock, price and
 * change-button state. The change button then asks EventDispatcher to change or buy that theme and
 * hides the popup. The table's current theme is highlighted after each rebuild and on later
 * enables.
 */
using System.Collections;
using System.Collections.Generic;
using TeenPatti.Network.Packets;
using UnityEngine;

public class ChangeThemePopupView : PopupView
{
    private GameView gameView;
    private GameModel gameModel;
    private ThemeManager themeManager;
    private EventDispatcher eventDispatcher;

    private GameObject prefab_themeButton;

    private GameObject group_locked;

    private UIGrid grid_themeButtons;
    private UITexture sprite_themeImage;
    private UILabel label_themeName;
    private UILabel label_unlockLevel;
    private UILabel label_cost;
    private UILabel label_select;
    private ButtonEventHandler button_back;
    private ButtonEventHandler button_changeTheme;

    private bool hasBeenEnabledBefore;

    /// <summary>
    /// Theme buttons keyed by theme id. OnClickedTheme indexes this directly, so any id passed to
    /// it must have been added here by PopulateThemeButtonsCo.
    /// </summary>
    private Dictionary<int, ButtonEventHandler> allThemes = new Dictionary<int, ButtonEventHandler>();

    /// <summary>
    /// Zero means nothing is selected yet, so no earlier button has its sprite restored.
    /// </summary>
    private int currentSelectedThemeId;

    private bool hasEnabledBefore;

    /// <summary>
    /// Stops a second rebuild from starting while the old buttons are still being removed.
    /// </summary>
    private bool isPopulatingThemeButtons;

    protected override void Awake()
    {
        base.Awake();
        gameView = GameObject.Find("GameView").GetComponent<GameView>();
        gameModel = (GameModel)Object.FindObjectOfType(typeof(GameModel));
        themeManager = (ThemeManager)Object.FindObjectOfType(typeof(ThemeManager));
        eventDispatcher = GameObject.Find("EventDispatcher").GetComponent<EventDispatcher>();
		
		prefab_themeButton = (GameObject)Resources.Load("Game/Themes/Button_Theme");
		
		group_locked 	= transform.FindChild("Group_Locked").gameObject;
		
        grid_themeButtons = transform.FindChild("Scrollview_Themes/Grid_ThemeButtons").GetComponent<UIGrid>();
		label_unlockLevel 	= transform.FindChild("Group_Locked/Label_Unlock").GetComponent<UILabel>();
		label_cost 			= transform.FindChild("Label_Cost").GetComponent<UILabel>();

        button_back = transform.FindChild("Button_Back").GetComponent<ButtonEventHandler>();
		button_changeTheme 	= transform.FindChild("Button_ChangeTheme").GetComponent<ButtonEventHandler>();
        label_select = transform.FindChild("Button_ChangeTheme/Label_Select").GetComponent<UILabel>();
		
        sprite_themeImage 	= transform.FindChild("Sprite_ThemeImage").GetComponent<UITexture>();
        label_themeName 	= transform.FindChild("Label_ThemeName").GetComponent<UILabel>();

        gameView.RemoveCameraFromScreen(gameObject);

        // Rebuilding on this event is what first fills the grid, since OnEnable only rebuilds on
        // later enables.
        themeManager.OnThemeListPopulated += OnThemeListPopulated;
		
        button_back.Clicked +=
            delegate {
                Hide();
            };
        button_changeTheme.Clicked +=
            delegate {
                SelectTheme();
            };
    }

    private IEnumerator RemoveAllThemeButtonsCo()
    {
        // The values are copied before Clear, so the dictionary empties at once while the buttons
        // are destroyed one per second afterwards.
        List<ButtonEventHandler> buttons = new List<ButtonEventHandler>(allThemes.Values);
        allThemes.Clear();
        for (int i = 0; i < buttons.Count; i++)
        {
            Destroy(buttons[i].gameObject);
            yield return new WaitForSeconds(1);
        }
        yield return new WaitForFixedUpdate();
    }

    private void PopulateThemeButtons()
    {
        if (isPopulatingThemeButtons)
        {
            return;
        }
        isPopulatingThemeButtons = true;
        // Runs on the GameModel instance rather than on this popup, so the rebuild can start and
        // keep going while the popup is inactive.
        GameModel.instance.StartCoroutine(PopulateThemeButtonsCo());
    }

    private IEnumerator PopulateThemeButtonsCo()
    {
        // Waiting for removal first keeps old and new buttons from sharing the grid, and avoids
        // re-adding an id still in allThemes, which Dictionary.Add rejects with an exception.
        yield return GameModel.instance.StartCoroutine(RemoveAllThemeButtonsCo());
        isPopulatingThemeButtons = false;

        foreach (ThemePacketData themeData in themeManager.GetAllThemeData())
        {
            ButtonEventHandler button = NGUITools.AddChild(grid_themeButtons.gameObject, prefab_themeButton).GetComponent<ButtonEventHandler>();
            button.name = themeData.id.ToString();
            button.transform.FindChild("Label_Name").GetComponent<UILabel>().text = themeData.name;
            // Each button gets its own HackThemeButtons object, so its click handler carries that
            // button's theme id.
            button.Clicked += new HackThemeButtons(this, themeData.id).OnButtonClicked;
            allThemes.Add(themeData.id, button);
        }
        // The grid is repositioned one fixed step later, once the new children exist under it.
        yield return new WaitForFixedUpdate();
        grid_themeButtons.Reposition();
        if (gameModel.Table.ThemeId > 0)
        {
            OnClickedTheme(gameModel.Table.ThemeId);
        }
    }

    private void OnEnable()
    {
        // The first enable is skipped, since the buttons are then built through
        // OnThemeListPopulated.
        if (hasEnabledBefore)
        {
            // E.g. with 8 themes in the manager but 6 buttons, the list has grown and is rebuilt.
            // Otherwise only the current table theme is highlighted again.
            if (themeManager.GetAllThemeData().Length > allThemes.Count)
            {
                PopulateThemeButtons();
            }
            else
            {
                if (gameModel.Table.ThemeId > 0)
                {
                    OnClickedTheme(gameModel.Table.ThemeId);
                }
            }
        }
        hasEnabledBefore = true;
    }

    private void RepositionButtonGrid()
    {
        StartCoroutine(RepositionButtonGridCo());
    }

    private IEnumerator RepositionButtonGridCo()
    {
        yield return new WaitForFixedUpdate();
        grid_themeButtons.Reposition();
    }

    private void OnClickedTheme(int themeId)
    {
        if(currentSelectedThemeId > 0)
        {
            // Gives the earlier button its unselected sprite before the new one gets the highlight
            // sprite.
            allThemes[currentSelectedThemeId].uiButton.normalSprite = "RateLaterButton";
        }
		
        currentSelectedThemeId = themeId;
		allThemes[themeId].uiButton.normalSprite = "RateNowButton";
		
        ThemePacketData theme = themeManager.GetThemeDataWithId(themeId);
		
        // The image arrives through the callback, so the texture can change after the labels below
        // are set.
        themeManager.GetThemeImageById(themeId, delegate(Texture texture)
                                       { sprite_themeImage.mainTexture = texture; }, false);

        label_themeName.text = themeManager.GetThemeDataWithId(themeId).name;

        // A theme above the player's level can be neither bought nor selected: the change button
        // is disabled and the lock group shown.
        if (theme.requiredLevel > gameModel.ThisPlayer.Level)
        {
            label_select.text = "Locked";
            button_changeTheme.uiButton.enabled = false;
            group_locked.SetActive(true);
			label_cost.gameObject.SetActive(false);
        }
        else
        {
            // An unpaid theme with a cost enables the button only when affordable: in chips when
            // costType is 0, in gold otherwise. E.g. cost 5000 with 4000 chips leaves it disabled.
            if (theme.purchased == false && theme.cost > 0)
            {
                if ((int)(theme.costType) == 0)
                {
                    button_changeTheme.uiButton.enabled = (theme.cost <= gameModel.ThisPlayer.PlayerInfo.chips);
                }
                else
                {
                    button_changeTheme.uiButton.enabled = (theme.cost <= gameModel.ThisPlayer.Gold);
                }
                label_select.text = "Purchase";
				
				label_cost.gameObject.SetActive(true);
            }
            else
            {
                // Purchased or free themes can always be applied.
                button_changeTheme.uiButton.enabled = true;
                label_select.text = "Select";
				
				label_cost.gameObject.SetActive(false);
            }
            group_locked.SetActive(false);
        }
		
        label_unlockLevel.text = string.Format("Unlock at Level {0:n0}", theme.requiredLevel);
        // Both labels are filled even when hidden. E.g. cost 5000 with costType 0 gives "[-Chip-]
        // 5,000" under a culture that groups with commas.
        label_cost.text = string.Format("{0}{1:n0}", (int)(theme.costType) == 0 ? "[-Chip-] " : "[-Gold-]", theme.cost);
    }

    private void SelectTheme()
    {
        // Decides only between applying an owned theme and buying it; locked or unaffordable
        // themes are kept out by OnClickedTheme disabling the button.
        ThemePacketData theme = themeManager.GetThemeDataWithId(currentSelectedThemeId);
        if (theme.purchased)
        {
            eventDispatcher.ChangeTheme(currentSelectedThemeId);
        }
        else
        {
            eventDispatcher.BuyTheme(currentSelectedThemeId);
        }
        Hide();
    }

    public override void Show()
    {
        base.Show();
    }

    public override void Hide()
    {
        base.Hide();
    }

    private void OnThemeListPopulated()
    {
        PopulateThemeButtons();
    }

    /// <summary>
    /// Binds one theme id to a click handler, since the handlers on Clicked take no arguments.
    /// </summary>
    private class HackThemeButtons
    {
        private readonly int themeId;
        private readonly ChangeThemePopupView parent;

        public HackThemeButtons(ChangeThemePopupView parent, int themeId)
        {
            this.parent = parent;
            this.themeId = themeId;
        }

        public void OnButtonClicked()
        {
            parent.OnClickedTheme(themeId);
        }
    }
}
