/*
 * Turns plus and minus clicks into slider state changes: while the slider is enabled, plus selects
 * the raise amount and minus the minimum. While it is disabled, a plus click at the maximum bet
 * shows a dealer message instead.
 */
using UnityEngine;
using System.Collections;

public class TeenPattiSliderButton : MonoBehaviour
{
	public enum ButtonType
	{
		PLUS,
		MINUS
	};
	
    private int currentValue;

    
    private GameModel gameModel;
    public ButtonType buttonType;
    
    private TeenPattiSlider slider;

    bool canShowMaxBetMessage = true;

    public void Awake()
    {
        gameModel = FindObjectOfType<GameModel>();
        slider = transform.parent.GetComponent<TeenPattiSlider>();
    }

    /// <summary>
    /// Called when this button is clicked.
    /// </summary>
    public void OnClick()
    {
        if (slider.IsSliderEnabled)
        {
            switch (buttonType)
            {
                case ButtonType.PLUS:
                    slider.stateRaise = true;
                    break;

                case ButtonType.MINUS:
                    slider.stateRaise = false;
                    break;
            }
        }
        else
        {
            // The message appears at most once every two seconds, because
            // JustShowedMaxBetAllowedCo clears canShowMaxBetMessage for that time.
            if( (buttonType == ButtonType.PLUS) && slider.IsMaxBet && canShowMaxBetMessage )
            {
                slider.gameView.ShowMessageInDealerChatBubble("Your bet is already at the maximum table bet allowed");
                // The coroutine runs on GameModel.instance rather than on this button, so it lives
                // as long as that object stays active.
                GameModel.instance.StartCoroutine(JustShowedMaxBetAllowedCo());
            }
        }
    }

    System.Collections.IEnumerator JustShowedMaxBetAllowedCo()
    {
        canShowMaxBetMessage = false;
        yield return new WaitForSeconds(2f);
        canShowMaxBetMessage = true;
    }   
}
