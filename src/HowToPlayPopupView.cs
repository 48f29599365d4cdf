/*
 * A help popup that looks up its buttons, scroll view, tab selector and rule-variation panels in
 * Awake, then wires the buttons in Start. Show opens on the "handrankings" tab before the base
 * popup appears. The back button and Escape close the popup, and both back-to-top buttons reset
 * the scroll view. Callers can switch variation panels off with HideVariations, and the tab
 * actions call RepositionVariations so the grid lays out again around the panels that are still
 * active.
 */
using UnityEngine;

public class HowToPlayPopupView : PopupView
{
	private ButtonEventHandler _backButton = null;
	private ButtonEventHandler _backToTopButton = null;
    private ButtonEventHandler _backToTopButton1 = null;
	private GameView _gameView = null;
	private UIScrollView _scrollView = null;

    GameObject group_fourCard = null;
    GameObject group_twoCard = null;
    GameObject group_royal = null;
    GameObject group_muflisVar = null;
    GameObject group_hukam = null;
    UIGrid grid_variations; 

    private NGUITabSelector tabSelector;
    
	protected override void Awake ()
	{
		base.Awake ();

        // GameObject.Find searches the whole scene by name and only finds active objects, so these
        // buttons and the GameView must exist and be active when Awake runs.
        _gameView = GameObject.Find("GameView").GetComponent<GameView>();

        _backButton = GameObject.Find("HowToPlayBackButton").GetComponent<ButtonEventHandler>();
        _backToTopButton = GameObject.Find("HowToPlayBackToTopButton").GetComponent<ButtonEventHandler>();
        _backToTopButton1 = GameObject.Find("HowToPlayBackToTopButton1").GetComponent<ButtonEventHandler>();

        _scrollView = base.transform.FindChild("HowToPlayScrollView").GetComponent<UIScrollView>();

        
        // The five variation groups below are children of this grid, so turning them off in
        // HideVariations leaves gaps until Reposition runs.
        grid_variations = transform.Find("HowToPlayScrollView/Group_Variations/Grid").GetComponent<UIGrid>();

        group_fourCard = transform.Find("HowToPlayScrollView/Group_Variations/Grid/Group_FourCard").gameObject;
        group_twoCard = transform.Find("HowToPlayScrollView/Group_Variations/Grid/Group_TwoCard").gameObject;
        group_royal = transform.Find("HowToPlayScrollView/Group_Variations/Grid/Group_Royal").gameObject;
        group_muflisVar = transform.Find("HowToPlayScrollView/Group_Variations/Grid/Group_Muflis").gameObject;
        group_hukam = transform.Find("HowToPlayScrollView/Group_Variations/Grid/Group_Hukam").gameObject;

        tabSelector = base.transform.FindChild("HowToPlayScrollView/Group_TabSelector").GetComponent<NGUITabSelector>();

        _gameView.RemoveCameraFromScreen(gameObject);
	}

    public override void Show()
    {
        // The hand-rankings tab is selected on every open, before base.Show, so the popup never
        // reopens on the last tab used.
        tabSelector.SelectTab("handrankings");
        base.Show();
    }

    public override void Hide()
    {
        base.Hide();
    }

    public void RepositionVariations()
    {
        grid_variations.Reposition();
    }

	private void Start ()
	{
		_backButton.Clicked += () => {
            Hide();
		};

		_backToTopButton.Clicked += () => 
		{
			_scrollView.ResetPosition();
		};

        _backToTopButton1.Clicked += () =>
        {
            _scrollView.ResetPosition();
        };
	}

	private void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
            Hide();
		}
	}

    // Hide variations from the UI based on the menu
    public void HideVariations(bool hide4Cards, bool hide2Cards, bool hideMuflis, bool hideRoyal, bool hideHukam)
    {
        // Each flag is inverted, so true hides its panel. For example, (true, false, false, false,
        // false) turns off only the four-card panel and leaves the other four active.
        group_fourCard.gameObject.SetActive(!hide4Cards);
        group_twoCard.gameObject.SetActive(!hide2Cards);
        group_muflisVar.gameObject.SetActive(!hideMuflis);
        group_royal.gameObject.SetActive(!hideRoyal);
        group_hukam.gameObject.SetActive(!hideHukam);
    }
    
}
