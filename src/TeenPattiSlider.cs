/*
 * Holds a two-state bet amount for the bet slider: setting stateRaise to false puts the minimum
 * bet on the bet button label, and setting it to true puts double the minimum, capped at MaxBet.
 * The plus and minus buttons and the draggable thumb both drive it through stateRaise, and
 * SetEnabled decides whether those inputs move the thumb.
 */
using UnityEngine;

public class TeenPattiSlider : MonoBehaviour
{
    private Vector3 scale;

    public GameModel gameModel;
    public GameView gameView;

    private UIPanel panel;

    private long currentValue;
    public bool IsSliderEnabled;
    private Transform sliderThumbTransform;
    private UILabel betButtonLabel;

    private bool mStateRaise;

    void Awake()
    {
        sliderThumbTransform = transform.FindChild("ThumbButton");
        betButtonLabel = GameObject.Find("BetButton/Label").GetComponent<UILabel>();

        scale = transform.localScale;
        gameModel = GameObject.Find("GameModel").GetComponent<GameModel>();
        gameView = FindObjectOfType<GameView>();

        panel = GetComponent<UIPanel>();
    }

    void Start()
    {

    }

	public void SetEnabled (bool enabled)
	{
		IsSliderEnabled = enabled;
		if (IsSliderEnabled) {
			// Full opacity when enabled, half when disabled, is the only visual cue for the
			// enabled state.
			panel.alpha = 1f;
		} else {
			panel.alpha = 0.5f;
		}
	}   

	public long CurrentValue
	{
		get {
			return this.currentValue;
		}
	}   

    public float MaxBet { get; set; }

    public bool IsMaxBet
    {
        get
        {
            // A long compared with a float: with minValue 100 and MaxBet 150, raising gives 150,
            // so this is true.
            return CurrentValue == MaxBet;
        }
    }

	public bool stateRaise
	{
        get { return mStateRaise; }
		set
		{
            if (!value)
            {
                currentValue = minValue;
                betButtonLabel.text = currentValue.ToString();
            }
            else
            {
                // Example: minValue 100 and MaxBet 500 give 200; MaxBet 150 gives 150; the cast
                // drops any fraction of MaxBet.
                currentValue = (long)System.Math.Min(minValue * 2f, MaxBet);
                betButtonLabel.text = currentValue.ToString();
            }

            // The value and label change even while disabled; only the stored state and the thumb
            // position wait on IsSliderEnabled.
            if (IsSliderEnabled)
            {
                if (mStateRaise != value)
                {
                    mStateRaise = value;
                }
                // The raise position has the larger x, so the thumb sits at one of two fixed
                // spots.
                float nextXPos = mStateRaise ? 2.885256f : -88.62196f;
                var sliderLocalPosition = sliderThumbTransform.localPosition;
                sliderLocalPosition.x = nextXPos;
                sliderThumbTransform.localPosition = sliderLocalPosition;
            }
		}
	}

    /// <summary>
    /// The minimum amount required for player to place a bet.
    /// </summary>
    public long minValue;
}
