/*
 * Drives a bet slider whose stops are a doubling series from a minimum bet up to a maximum.
 * SetupSlider builds the stops and their normalized positions. The plus and minus buttons move an
 * index, and slider drags are matched back to a stop; both paths end in UpdateBetAmount, which
 * sets currentBet and raises OnBetChanged. DisableSlider and EnableSlider gate input and switch
 * the panel between half and full alpha.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NoLimitSlider : MonoBehaviour
{
    #region INSPECTOR_VARIABLES

#pragma warning disable 414

    #endregion

    #region PUBLIC_FIELDS

    /// <summary>
    /// Raised with the new bet after every update, including the one SetupSlider triggers.
    /// </summary>
    public Action<long> OnBetChanged;
    public long CurrentBet
    {
        get
        {
            return currentBet;
        }
    }

    #endregion

    #region PRIVATE_FIELDS
    /// <summary>
    /// Stops in build order; stop i sits at slider value i/(Count-1).
    /// </summary>
    private List<BetContainer> betValues = new List<BetContainer>();

    private long currentBet;
    private int currentBetIndex = 0;
    private bool isEnabled = true;

    private ButtonEventHandler plusButton;
    private ButtonEventHandler minusButton;
    private ButtonEventHandler thumbButton;

    private UISlider uiSlider;

    /// <summary>
    /// Slider value last acted on, so moves of 0.01 or less are ignored.
    /// </summary>
    private float lastSliderValue = 0;
    #endregion

    #region UNITY_CALLBACKS

    // Use this for initialization
    void Awake()
    {
        plusButton = transform.FindChild("PlusButton").GetComponent<ButtonEventHandler>();
        minusButton = transform.FindChild("MinusButton").GetComponent<ButtonEventHandler>();
        thumbButton = transform.FindChild("ThumbButton").GetComponent<ButtonEventHandler>();

        uiSlider = GetComponent<UISlider>();
    }

    void Start()
    {
        plusButton.Clicked += () =>
        {
            OnPlusPress();
        };

        minusButton.Clicked += () =>
        {
            OnMinusPress();
        };
    }

    #endregion

    #region PUBLIC_METHODS
    public void EnableSlider()
    {
        uiSlider.enabled = true;
        plusButton.collider.enabled = true;
        minusButton.collider.enabled = true;
        thumbButton.collider.enabled = true;
        uiSlider.GetComponent<UIPanel>().alpha = 1.0f;
        isEnabled = true;
    }

    public void DisableSlider()
    {
        uiSlider.enabled = false;
        plusButton.collider.enabled = false;
        minusButton.collider.enabled = false;
        thumbButton.collider.enabled = false;
        uiSlider.GetComponent<UIPanel>().alpha = 0.5f;
        isEnabled = false;
    }

    /// <summary>
    /// Example: minBet 100 and maxBet 500 give stops 100, 200, 400, 500, so four steps at 0, 1/3,
    /// 2/3 and 1. maxBet is appended even when the doubling doesn't land on it exactly. If minBet
    /// equals maxBet there is one stop, at 0. The index and slider are reset to the first stop.
    /// </summary>
    public void SetupSlider(long minBet, long maxBet)
    {
        try
        {
            currentBetIndex = 0;
            uiSlider.value = 0;
            lastSliderValue = 0;

            currentBet = minBet;

            long tempBetValue = minBet;

            betValues.Clear();
            while (tempBetValue < maxBet)
            {
                betValues.Add(new BetContainer(tempBetValue));
                tempBetValue *= 2;
            }
            betValues.Add(new BetContainer(maxBet));

            float oneStep = 1.0f/ (float)(betValues.Count - 1);
            float xPosition = 0;

            uiSlider.numberOfSteps = betValues.Count;

            for (int i = 0; i < betValues.Count; i++)
            {
                betValues[i].sliderClampValue = xPosition;
                xPosition += oneStep;
            }

            // Pushes the first stop into the slider and fires OnBetChanged with that stop's bet.
            UpdateBetAmount(false);
        }
        catch (Exception ex)
        {
            Debug.Log("Crazy exception: " + ex);
        }
        
    }

    #endregion

    #region MY_METHODS
    void OnPlusPress()
    {
        if (!isEnabled)
            return;

        IncrementBet();
    }

    void OnMinusPress()
    {
        if (!isEnabled)
            return;

        DecrementBet();
    }

    public void OnSliderChanged()
    {
        if (Mathf.Abs(lastSliderValue - uiSlider.value) > 0.01f)
        {
            UpdateBetAmount(true);
            lastSliderValue = uiSlider.value;
        }
    }

    void IncrementBet()
    {
        // numberOfSteps equals betValues.Count after SetupSlider, so the index stops at the last
        // bet.
        if (currentBetIndex < (uiSlider.numberOfSteps - 1))
            currentBetIndex++;

        UpdateBetAmount(false);
    }

    void DecrementBet()
    {
        if (currentBetIndex > 0)
            currentBetIndex--;

        UpdateBetAmount(false);
    }

    long GetBetFromSliderValue()
    {
        for (int i = 0; i < betValues.Count; i++)
        {
            // A match within 0.01 also moves currentBetIndex there, so the buttons step on from
            // the dragged position; if no stop matches, the bet becomes 0.
            if (Mathf.Abs(betValues[i].sliderClampValue - uiSlider.value) < 0.01f)
            {
                currentBetIndex = i;

                return betValues[i].bet;
            }
        }

        return 0;
    }

    void UpdateBetAmount(bool fromSlider)
    {
        if (fromSlider)
        {
            currentBet = GetBetFromSliderValue();   
        }
        else
        {
            Debug.Log("--- bet values count: " + betValues.Count);
            Debug.Log("--- current bet index: " + currentBetIndex);
            
            currentBet = betValues[currentBetIndex].bet;
            uiSlider.value = betValues[currentBetIndex].sliderClampValue;
        }

        if (OnBetChanged != null)
            OnBetChanged(currentBet);
    }
    #endregion

    #region HELPER_CLASSES

    /// <summary>
    /// Pairs one bet amount with its normalized position on the slider.
    /// </summary>
    [Serializable]
    public class BetContainer
    {
        public long bet;
        public float sliderXValue;
        public float sliderClampValue;

        public BetContainer(long bet)
        {
            this.bet = bet;
            sliderXValue = 0;
            sliderClampValue = 0;
        }
    }
    #endregion

}
