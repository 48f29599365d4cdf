/*
 * Runs one seat's HUD at the table: name, an animated chip or last-bet label, a status sprite, a
 * chat bubble and a turn timer ring that turns red and plays a sound past 70% of the turn. Awake
 * finds the widgets, marks the HUD as the local player's when its GameObject is named
 * ThisPlayerHud, and starts with the timer hidden. Callers feed it through SetPlayerModel,
 * StartTimer/StopTimer, the status setters and ShowChat. Update refreshes the chip label and
 * advances the timer each frame. The static helpers shorten chip counts into lakh/crore or K/M/B/T
 * text.
 */
using System;
using System.Collections;
using System.Globalization;
using TeenPatti.Game;
using UnityEngine;

public class UIHudHandler : MonoBehaviour
{
    private Vector3 scale;
    private bool countdown;
    /// <summary>
    /// Milliseconds into the current turn, advanced in Update.
    /// </summary>
    private float elapsedTime;
    /// <summary>
    /// Turn length in milliseconds; StartTimer replaces it, and 30000 is used until then.
    /// </summary>
    private long timeout = 30000;
    /// <summary>
    /// Set when the 70% mark fires DoTimeLow, so the alert starts only once per turn.
    /// </summary>
    private bool timeLow;
    private UISprite timerRing;
    private UISprite timerHalo;
    private UISprite backgroundRing;
    private UILabel usernameLabel;
    private UILabel chipsLabel;
    private Color glowColor;
    private GameModel gameModel;
    private UISprite statusLabel;
    private UIPanel chatBubble;
    private UILabel chatBubbleLabel;
    private AudioPlayer audioPlayer;
    private bool thisPlayer;
    private PlayerModel playerModel;
    private ButtonEventHandler inviteFriend;
    private GameView gameView;
    private EventDispatcher eventDispatcher;
    private GameObject activeGroup;
    private GameObject inactiveGroup;
    private bool isShowingChatBubble;
    private UISprite chatBubbleBackground;

    private void Awake()
    {
        eventDispatcher = FindObjectOfType<EventDispatcher>();
        gameModel = FindObjectOfType<GameModel>();
        audioPlayer = GameObject.Find("GameView").GetComponent<AudioPlayer>();
        gameView = FindObjectOfType<GameView>();
        activeGroup = transform.FindChild("ActiveGroup").gameObject;
        inactiveGroup = transform.FindChild("InactiveGroup").gameObject;

        scale = transform.localScale;
        timerRing = transform.FindChild("ActiveGroup/ActiveGroupChild/Timer/TimerRing").GetComponent<UISprite>();
        timerHalo = transform.FindChild("ActiveGroup/ActiveGroupChild/Timer/TimerHalo").GetComponent<UISprite>();
        backgroundRing = transform.FindChild("ActiveGroup/ActiveGroupChild/Timer/TimerRing").GetComponent<UISprite>();

        chipsLabel = transform.FindChild("ActiveGroup/ActiveGroupChild/ChipsLabel").GetComponent<UILabel>();
        statusLabel = transform.FindChild("ActiveGroup/ActiveGroupChild/StatusLabel").GetComponent<UISprite>();
        usernameLabel = transform.FindChild("ActiveGroup/ActiveGroupChild/UsernameLabel").GetComponent<UILabel>();
        chatBubble = activeGroup.transform.FindChild("ChatBubble").GetComponent<UIPanel>();
        chatBubble.alpha = 0;
        chatBubbleLabel = chatBubble.transform.FindChild("ChatBubbleLabel").GetComponent<UILabel>();
        chatBubbleBackground = chatBubble.transform.FindChild("Background").GetComponent<UISprite>();
        // The local player's HUD is recognised only by this GameObject name.
        thisPlayer = this.gameObject.name == "ThisPlayerHud";

        if (!thisPlayer)
        {
            // Only other seats have the invite button; the local HUD never looks it up.
            inviteFriend = inactiveGroup.transform.FindChild("InviteFriendButton").GetComponent<ButtonEventHandler>();
            inviteFriend.Clicked += () => gameView.ShowInviteFriends("playwithfriends");
        }

        // DoStopped uses audioPlayer and the rings, so it runs last. Every HUD starts with its
        // timer hidden and the Timer sound stopped.
        DoStopped();
    }

    /// <summary>
    /// These fixed sprites apply only to the local player's HUD; on other seats the call does
    /// nothing.
    /// </summary>
    public void SetStatusToWaiting()
    {
        if (thisPlayer)
        {
            statusLabel.gameObject.SetActive(true);
            statusLabel.spriteName = "waiting";
        }
    }

    public void SetStatusToPacked()
    {
        if (thisPlayer)
        {
            statusLabel.gameObject.SetActive(true);
            statusLabel.spriteName = "packed";
        }
    }

    public void SetPlayerStatus(GamerStatus status)
    {
        SetStatus(status);
    }

    private void SetStatus(GamerStatus status)
    {
        // NONE gives an empty sprite name. Any other status gives its enum name in lower case, and
        // other seats add the _status suffix for their variant.
        var spriteStr = GetStatusSpriteStr(status);
        if (!string.IsNullOrEmpty(spriteStr) && !thisPlayer)
        {
            spriteStr += "_status";
        }

        statusLabel.spriteName = spriteStr;
    }

    private string GetStatusSpriteStr(GamerStatus status)
    {
        return (status == GamerStatus.NONE) ? string.Empty : status.ToString().ToLower();
    }

    public void HidePlayerStatus()
    {
        ShowStatus(false);
    }

    public void ShowStatus(bool enabled)
    {
        statusLabel.gameObject.SetActive(enabled);
    }

    public void SetPlayerModel(bool isThisPlayer, PlayerModel playerModel)
    {
        this.playerModel = playerModel;

        if (playerModel != null)
        {
        }

        UpdateDisplayInfo(isThisPlayer, -1);
    }

    public void Enable()
    {
        activeGroup.SetActive(true);
        inactiveGroup.SetActive(false);
    }

    public void Disable()
    {
        activeGroup.SetActive(false);
        var showInviteFriendsForLimited = gameModel.Table != null && gameModel.Table.GameConfig.isLimited;
        var showInviteFriendsForNoLimit = (gameModel.CurrentSngTemplateId <= 0 && gameModel.Table != null && !gameModel.Table.GameConfig.isLimited && gameModel.IsNoLimitInvitationEnabled)
                                     || showInviteFriendsForLimited;
        inactiveGroup.SetActive(showInviteFriendsForNoLimit);
    }

    public void HideInviteFriendsGroup()
    {
        inactiveGroup.SetActive(false);
    }

    public void ShowChat(string msg, bool isPublic)
    {
        // Public messages get a white bubble, and other messages a blue one.
        chatBubbleBackground.color = isPublic ? Color.white : new Color(0f, 0.6f, 1f); //#0099ff
        // Stopping by name cancels a bubble still counting down, so a new message restarts the
        // full display. Unity's StopCoroutine(string) only reaches coroutines started by name, so
        // the start below must use the string form as well.
        StopCoroutine("ShowChatBubbleCo");
        try {
            StartCoroutine("ShowChatBubbleCo", msg);
        }
        catch {}
    }

    /// <summary>
    /// Sets the text, fades in over 0.5 s, keeps the bubble for 4 s and then fades out.
    /// </summary>
    private IEnumerator ShowChatBubbleCo(string msg)
    {
        chatBubbleLabel.text = msg;
        chatBubble.gameObject.SetActive(true);
        NGUIHelper.Fade(chatBubble.gameObject, true, 0.5f, null);
        yield return new WaitForSeconds(4f);
        NGUIHelper.Fade(chatBubble.gameObject, false, 0.5f, null);
    }

    public void HideChat()
    {
        StopCoroutine("ShowChatBubbleCo");
        chatBubble.gameObject.SetActive(false);
    }

    private void DoStarted()
    {
        timerRing.color = Color.white;
        backgroundRing.gameObject.SetActive(true);
        timerHalo.gameObject.SetActive(true);
        timerRing.gameObject.SetActive(true);
    }

    private void DoTimeLow()
    {
        timerRing.color = Color.red;
        audioPlayer.PlayAudio("Timer", true, false, 0);
    }

    private void DoStopped()
    {
        backgroundRing.gameObject.SetActive(false);
        timerHalo.gameObject.SetActive(false);
        timerRing.gameObject.SetActive(false);
        audioPlayer.StopAudio("Timer");
    }

    public void StartTimer(float elapsedTime, long totalTimeInMs)
    {
        // A negative elapsed time lengthens the turn by that amount and starts counting at 0. For
        // example, -500 with 30000 gives a timeout of 30500.
        if (elapsedTime < 0)
        { // Lag condition
            timeout = (long)(totalTimeInMs - elapsedTime);
            elapsedTime = 0;
        }
        else
        { // Normal condition
            timeout = totalTimeInMs;
        }
        DoStarted();
        // Counting restarts with the low-time alert re-armed, and the ring goes back to white in
        // DoStarted.
        countdown = true;
        timeLow = false;
        this.elapsedTime = elapsedTime;
    }

    public void StopTimer()
    {
        countdown = false;
        elapsedTime = 0;
        DoStopped();
    }

    public void UpdateDisplayInfo(bool isThisPlayer, long chips = 0)
    {
        // With no model the name label is cleared; otherwise it shows the model's userName.
        if (playerModel == null)
        {
            UpdateTextInfo(string.Empty);
        }
        else
        {
            if (isThisPlayer)
            {
                UpdateTextInfo(playerModel.PlayerInfo.userName);
            }
            else
            {
                UpdateTextInfo(playerModel.PlayerInfo.userName);
            }
        }
    }

    private void UpdateTextInfo(string name)
    {
        usernameLabel.text = name;
    }

    public static void TestAbbreviator()
    {
        var testNumbers = new long[] { 0, 10, 100, 1000, 10000, 100000, 1000000, 10000000, 100000000, 1000000000, 10000000000, 100000000000, 1000000000000, 10000000000000, 100000000000000,
            9, 99, 999, 9999, 99999, 999999, 9999999, 99999999, 999999999, 9999999999, 99999999999, 999999999999, 9999999999999, 99999999999999,
            1, 11, 111,
            1000, 1100, 1110, 1111,
            10000, 12000, 12300, 12340, 12345,
            100000, 120000, 123000, 123400, 123456,
            12345,
            1000000, 1200000, 1230000, 1234000, 1234560,
            10000000, 12000000, 12300000, 12340000, 12345600,
            100000000, 120000000, 123000000, 123400000, 123456000,
            1000000000, 1200000000, 1230000000, 1234000000, 1234560000,
            10000000000, 12000000000, 12300000000, 12340000000, 12345600000,
            100000000000, 120000000000, 123000000000, 123400000000, 123456000000,
            1000000000000, 1200000000000, 1230000000000, 1234000000000, 1234560000000,
            10000000000000, 12000000000000, 12300000000000, 12340000000000, 12345600000000,
        };
        foreach (var item in testNumbers)
        {
            Debug.Log(item + " -> " + ReturnPrettyChipsIndianString(item, true) + " - " + ReturnPrettyChipsString2(item, true));
        }
    }

    /// <summary>
    /// Values of 100000 and up are cut to at most two truncated decimals plus a scale. For 1234567:
    /// threshold 100000, mainVal 12, secondVal 34567, secondFraction 3, thirdFraction 34 % 10 = 4,
    /// giving 12.34 L. 0 returns an empty string, and values of 10^15 and up fall back to plain
    /// grouping.
    /// </summary>
    public static string ReturnPrettyChipsIndianString(long chips, bool hideSecondFractionIfZero = false)
    {
        long threshold = 0;
        string scaleStr = string.Empty;

        if (chips == 0L)
        {
            return string.Empty;
        }
        if (chips < 100000)
        {
            // #,# with the invariant culture groups by threes, e.g. 99999 gives 99,999.
            return chips.ToString("#,#", CultureInfo.InvariantCulture);
        }

        if (chips < 10000000)
        {
            threshold = 100000;
            scaleStr = " L";
        }
        else if (chips < 10000000000)
        {
            threshold = 10000000; // crore
            scaleStr = " Cr";
        }
        else if (chips < 1000000000000)
        {
            threshold = 1000000000;
            scaleStr = " A"; //Arab
        }
        else if (chips < 1000000000000000)
        {
            threshold = 100000000000;
            scaleStr = " Kh"; //Kharab
        }
        else
        {
            return chips.ToString("#,#", CultureInfo.InvariantCulture);
        }
        var mainVal = chips / threshold;
        var secondVal = chips % threshold;

        var secondFraction = secondVal/(threshold/10);
        var thirdFraction = (secondVal/(threshold/100))%10;

        var retStr = mainVal.ToString();
        if (secondFraction > 0L || thirdFraction > 0L)
        {
            retStr += ".";
            retStr += secondFraction.ToString();
            // The second digit is dropped only when it is 0 and the flag is set: 1230000 gives
            // 12.3 L with the flag and 12.30 L without. With both digits zero, as for 1200000, no
            // decimals are added: 12 L.
            if ((!hideSecondFractionIfZero && thirdFraction == 0) || thirdFraction > 0)
            {
                retStr += thirdFraction.ToString();
            }
        }

        retStr += scaleStr;
        return retStr;
    }

        /// <summary>
        /// Uses the same digit logic with spelled-out scales and only two of them: under 10^7 it
        /// uses Lakhs, and up to 10^12 it uses Crore. For example, 250000000 gives 25 Crore. Zero
        /// returns 0.
        /// </summary>
        public static string ReturnIapIndianCurrency(long chips, bool hideSecondFractionIfZero = false)
    {
        long threshold = 0;
        string scaleStr = string.Empty;

        if (chips == 0L)
        {
            return "0";
        }
        if (chips < 100000)
        {
            return chips.ToString("#,#", CultureInfo.InvariantCulture);
        }

        if (chips < 10000000)
        {
            threshold = 100000;
            scaleStr = " Lakhs";
        }
        else if (chips < 1000000000000)
        {
            threshold = 10000000; // crore
            scaleStr = " Crore";
        }
        else
        {
            return chips.ToString("#,#", CultureInfo.InvariantCulture);
        }
        var mainVal = chips / threshold;
        var secondVal = chips % threshold;

        var secondFraction = secondVal/(threshold/10);
        var thirdFraction = (secondVal/(threshold/100))%10;

        var retStr = mainVal.ToString();
        if (secondFraction > 0L || thirdFraction > 0L)
        {
            retStr += ".";
            retStr += secondFraction.ToString();
            if ((!hideSecondFractionIfZero && thirdFraction == 0) || thirdFraction > 0)
            {
                retStr += thirdFraction.ToString();
            }
        }

        retStr += scaleStr;
        return retStr;
    }


    /// <summary>
    /// Same truncating two-digit logic with K, M, B and T scales starting at 10000. For 12345:
    /// threshold 1000, mainVal 12, secondVal 345, fractions 3 and 4, giving 12.34K. Zero returns 0.
    /// </summary>
    public static string ReturnPrettyChipsString2(long chips, bool hideSecondFractionIfZero = false)
    {
        long threshold = 0;
        string scaleStr = string.Empty;

        if (chips == 0L)
        {
            return "0";
        }
        if (chips < 10000)
        {
            return chips.ToString("#,#", CultureInfo.InvariantCulture);
        }

        if (chips < 1000000)
        {
            threshold = 1000;
            scaleStr = "K";
        }
        else if (chips < 1000000000)
        {
            threshold = 1000000;
            scaleStr = "M";
        }
        else if (chips < 1000000000000)
        {
            threshold = 1000000000;
            scaleStr = "B";
        }
        else if (chips < 1000000000000000)
        {
            threshold = 1000000000000;
            scaleStr = "T";
        }
        else
        {
            return chips.ToString("#,#", CultureInfo.InvariantCulture);
        }
        var mainVal = chips / threshold;
        var secondVal = chips % threshold;

        var secondFraction = secondVal/(threshold/10);
        var thirdFraction = (secondVal/(threshold/100))%10;

        var retStr = mainVal.ToString();
        if (secondFraction > 0L || thirdFraction > 0L)
        {
            retStr += ".";
            retStr += secondFraction.ToString();
            if ((!hideSecondFractionIfZero && thirdFraction == 0) || thirdFraction > 0)
            {
                retStr += thirdFraction.ToString();
            }
        }

        retStr += scaleStr;
        return retStr;
    }

    /// <summary>
    /// Works on the decimal digit string. Each branch keeps three or four leading digits, inserts
    /// the point so two decimals remain, and appends the scale. For 12345: Remove(4) gives 1234,
    /// and the insert gives 12.34K.
    /// </summary>
    public static string ReturnPrettyChipsEnglishString(long chips) {
        double temp = (double)chips;
        string retString = chips.ToString();

        if(chips < 10000) {
            return chips.ToString("#,#", CultureInfo.InvariantCulture);
        } else if(chips < 100000) {//5 digit number
            retString = retString.Remove(4);
            retString = retString.Insert(2, ".");
              retString = retString + "K";
         } else if(chips < 1000000) {//6 digit number
            retString = retString.Remove(5);
            retString = retString.Insert(3, ".");
              retString = retString + "K";
         } else if(chips < 10000000) {//7 digit number
            retString = retString.Remove(3);
            retString = retString.Insert(1, ".");
              retString = retString + "M";
         } else if(chips < 100000000) {//8 digit number
            retString = retString.Remove(4);
            retString = retString.Insert(2, ".");
              retString = retString + "M";
         } else if(chips < 1000000000) {//9 digit number
            retString = retString.Remove(5);
            retString = retString.Insert(3, ".");
              retString = retString + "M";
         } else if(chips < 10000000000) {//10 digit number
            retString = retString.Remove(3);
            retString = retString.Insert(1, ".");
              retString = retString + "B";
         } else if(chips < 100000000000) {//11 digit number
            retString = retString.Remove(4);
            retString = retString.Insert(2, ".");
              retString = retString + "B";
         } else if(chips < 1000000000000) {//12 digit number
            retString = retString.Remove(5);
            retString = retString.Insert(3, ".");
              retString = retString + "B";
         } else if(chips < 10000000000000) {//13 digit number
            retString = retString.Remove(3);
            retString = retString.Insert(1, ".");
              retString = retString + "T";
         } else if(chips < 100000000000000) {//14 digit number
            retString = retString.Remove(4);
            retString = retString.Insert(2, ".");
              retString = retString + "T";
         } else if(chips < 1000000000000000) {//15 digit number
            retString = retString.Remove(5);
            retString = retString.Insert(3, ".");
              retString = retString + "T";
         }
         string[] retStrArray = retString.Split('.');

         bool allZero = true;
         char character;

         // The part after the point minus its last character holds only the decimals, since that
         // character is the scale letter.
         string retStrTemp = retStrArray[1].Remove(retStrArray[1].Length-1);
         for(int a=0;a<retStrTemp.Length;a++) {
             character = retStrTemp[a];

             if(character == '0') {
              
             } else {
                allZero = false;
                break;
             }
         }

         if(allZero) {
            // All-zero decimals are dropped and the scale letter is kept: 12000 becomes 12.00K,
            // then 12K; 1000000 becomes 1.00M, then 1M.
            retString = retStrArray[0] + retStrArray[1][retStrArray[1].Length-1];
         }

         return retString;
    }

    public static string ReturnPrettyChipsString(long chips) {
        string str = string.Empty;

        // The INDIAN language setting uses lakh/crore text with a zero second decimal hidden,
        // which makes a balance of 0 an empty label; other languages use the English K/M/B/T form.
        if(SettingsManager.GetLanguage() == Language.INDIAN) {
            str = ReturnPrettyChipsIndianString(chips, true);
        } else {
            str = ReturnPrettyChipsEnglishString(chips);
        }

        return str;
    }

    void HandleDisplayChips()
    {
        // Other seats at a no-limit, non-SNG table show their last bet, with negatives shown as 0.
        // Every other seat with a model shows the animated chip count.
        if (!thisPlayer && playerModel != null && gameModel.Table != null && !gameModel.Table.GameConfig.isLimited && gameModel.CurrentSngTemplateId <= 0)
        {
            chipsLabel.text = ReturnPrettyChipsString(playerModel.LastBet >= 0 ? playerModel.LastBet : 0);
        }
        else if (playerModel != null)
        {
            // currentChips is recomputed from playerModel.Chips by Helper.IncrementValue every
            // frame and kept between frames, so the label shows this running value rather than
            // Chips directly.
            currentChips = Helper.IncrementValue(currentChips, playerModel.Chips, 1.7f, 1.07f);
            chipsLabel.text = ReturnPrettyChipsString(currentChips);
        }
    }

    private long currentChips;

    void Update()
    {
        HandleDisplayChips();
        if (countdown)
        {
            elapsedTime += Time.deltaTime*1000;
            // Fill drains from 1 to 0 as elapsed milliseconds approach timeout, and it is clamped
            // at 0 once the turn runs over.
            timerRing.fillAmount = (1 - elapsedTime / timeout);
            if (timerRing.fillAmount <= 0)
            {
                timerRing.fillAmount = 0;
            }
            // With a 30000 ms turn the ring turns red and the Timer sound starts once elapsed
            // passes 21000 ms.
            if (elapsedTime > 0.70f * timeout && !timeLow)
            {
                DoTimeLow();
                timeLow = true;
            }
        }
    }
}
