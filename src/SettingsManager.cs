/*
 * Keeps four on/off user settings and a language choice in static fields. Each setter writes its
 * flag through MyPlayerPrefs under a "Settings-" key, and LoadSettings reads them back, treating a
 * missing key as true. The field initializers leave every flag false, so the getters only reflect
 * saved values once LoadSettings has run. Changing sound also starts or stops theme music through
 * GameView. Changing personalization raises OnPersonalizationChanged.
 */
using UnityEngine;
using TeenPatti;

public class SettingsManager
{
    private static bool isPersonalizationOn = false;
    private static bool isSoundOn = false;
    private static bool isChatOn = false;
    private static bool isVibrateOn = false;

    /// <summary>
    /// Invoked after the new value is stored and saved, so subscribers reading IsPersonalizationOn
    /// see the new state.
    /// </summary>
    public static System.Action OnPersonalizationChanged;

    public static void SetLanguage(Language lang)
        {
            language = lang;
        }
        public static Language GetLanguage ()
        {
            return language;
        }


    public static bool IsPersonalizationOn
    {
        get { return isPersonalizationOn; }
    }

    public static bool IsSoundOn
    {
        get { return isSoundOn; }
    }

    public static bool IsChatOn
    {
        get { return isChatOn; }
    }

    public static bool IsVibrateOn
    {
        get { return isVibrateOn; }
    }

    public static void SetIsPersonalizationOn(bool state)
    {
        isPersonalizationOn = state;
        MyPlayerPrefs.SetBool("Settings-IsPersonalizationOn", isPersonalizationOn);
        if (OnPersonalizationChanged != null)
        {
            OnPersonalizationChanged.Invoke();
        }
    }

    public static void SetIsSoundOn(bool state)
    {
        isSoundOn = state;
        MyPlayerPrefs.SetBool("Settings-IsSoundOn", isSoundOn);
        // Music plays only when sound is on and the game screen is not current. Turning sound on
        // while in the game screen takes the else branch and stops the theme music.
        if (isSoundOn && !GameScreenView.IsInGameScreen)
        {
            GameView.Instance.AudioPlayer.PlayThemeMusic();
        }
        else
        {
            GameView.Instance.AudioPlayer.StopThemeMusic();
        }
    }

    public static void SetIsChatOn(bool state)
    {
        isChatOn = state;
        MyPlayerPrefs.SetBool("Settings-IsChatOn", isChatOn);
    }

    public static void SetIsVibrateOn(bool state)
    {
        isVibrateOn = state;
        MyPlayerPrefs.SetBool("Settings-IsVibrateOn", isVibrateOn);
    }


    /// <summary>
    /// Not written to or read from MyPlayerPrefs, so each run starts at INDIAN until SetLanguage is
    /// called.
    /// </summary>
    static Language language = Language.INDIAN;

    public static void LoadSettings()
    {
        LoadSavedSettings();
    }

    private static void LoadSavedSettings()
    {
        // The second argument is the value used when nothing is saved yet, so a first run has
        // every setting on.
        isSoundOn = MyPlayerPrefs.GetBool("Settings-IsSoundOn", true);
        isChatOn = MyPlayerPrefs.GetBool("Settings-IsChatOn", true);
        isVibrateOn = MyPlayerPrefs.GetBool("Settings-IsVibrateOn", true);
        isPersonalizationOn = MyPlayerPrefs.GetBool("Settings-IsPersonalizationOn", true);
    }
}
