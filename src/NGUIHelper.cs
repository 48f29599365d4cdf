/*
 * Provides static UI utilities: colour conversion from 0–255 channels, an alpha fade run as a
 * coroutine, and seconds-to-TimeSpan conversion. The fade needs a MonoBehaviour to host its
 * coroutine, so Fade goes through the lazily created singleton, which builds its own GameObject
 * when none exists in the scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TeenPatti;
using TeenPatti.Network.Packets;

public class NGUIHelper : MonoBehaviour
{
    private static NGUIHelper instance;
    /// <summary>
    /// Creates a host GameObject on first use if no instance has registered itself in Awake;
    /// coroutines started through it stop if that object is destroyed.
    /// </summary>
    private static NGUIHelper Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = new GameObject("NGUIHelper", typeof(NGUIHelper));
                instance = go.GetComponent<NGUIHelper>();
            }

            return instance;
        }
    }

    private void Awake()
    {
        instance = this;
    }

    public static Color RbgColorNormalised(int r, int g, int b)
    {
        // Each channel is divided by 255, so (255, 128, 0) becomes roughly (1, 0.502, 0).
        return new Color(r / 255f, g / 255f, b / 255f);
    }

    public static Color RbgColorNormalised(int r, int g, int b, int a)
    {
        return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
    }

    public static Color RbgColorNormalised(Color color)
    {
        return new Color(color.r / 255f, color.g / 255f, color.b / 255f);
    }

    public static Color RbgColorNormalised(Color color, float alpha)
    {
        return new Color(color.r / 255f, color.g / 255f, color.b / 255f, alpha / 255f);
    }

    /// <summary>
    /// A tween helper function, that lets you fade the alpha of a gameObject and its children.
    /// </summary>
    public static void Fade(GameObject go, bool fadeIn, float fadeLength = 1, Action endCallback = null)
    { 
		Instance.StartCoroutine(FadeCo(go, fadeIn, fadeLength, endCallback));
	}

    private static IEnumerator FadeCo(GameObject go, bool fadeIn, float fadeLength, Action endCallback)
    {
        // Steps are counted in fixed-update ticks: a fadeLength of 1 with a 0.02 tick gives 50
        // steps of 0.02 alpha each.
        int length = (int)(fadeLength / Time.fixedDeltaTime);
        float increment = 1 / (float) length;
        var widgets = new List<UIWidget>();
		UIPanel panel = go.GetComponent<UIPanel>();
		foreach(UIWidget widget in go.GetComponentsInChildren<UIWidget>())
		{
			widgets.Add(widget);
		}
        for (int i = 0; i < length; ++i)
        {
            foreach (UIWidget widget in widgets)
            {
                // Alpha changes relative to its current value, so a fade-in that starts from alpha
                // 0 ends near 1.
                widget.alpha += fadeIn ? increment : -increment;
            }
			if(panel != null)
			{
				panel.alpha += fadeIn ? increment : -increment;
			}
            yield return new WaitForFixedUpdate();
        }
        if (endCallback != null)
        {
            endCallback();
        }
	}

	public static TimeSpan ConvertSecondsToTime(long timeInSeconds)
	{
		// TimeSpan normalises the seconds, so 3725 becomes 1 hour, 2 minutes and 5 seconds.
		return new TimeSpan(0,0, (int)timeInSeconds);
	}
}
