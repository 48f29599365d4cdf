// Stand-in for NGUI, the UI toolkit (global namespace): widgets, panels, buttons, toggles,
// sliders, inputs, popup lists, grids and tweens as MonoBehaviours that keep their state (text,
// sprite, fill, alpha, colour, size, depth, values). Setting a toggle's, slider's or popup list's
// value to a new one runs its onChange EventDelegate list. Nothing is drawn and no layout is
// computed: Reposition, ResetPosition, SetAnchor and ForceUpdate leave positions as they are.
using System;
using System.Collections.Generic;
using UnityEngine;

public class EventDelegate
{
	public delegate void Callback();

	readonly Callback callback;

	public EventDelegate(Callback call) { callback = call; }

	public static void Add(List<EventDelegate> list, Callback callback) { list.Add(new EventDelegate(callback)); }

	internal static void Execute(List<EventDelegate> list)
	{
		if (list != null)
			foreach (EventDelegate d in list.ToArray())
				d.callback();
	}
}

public static class Localization
{
	// The languages found in the localization data; none is loaded here.
	public static string[] knownLanguages;

	public static string language
	{
		get { return PlayerPrefs.GetString("Language", "English"); }
		set { PlayerPrefs.SetString("Language", value); }
	}
}

public static class NGUITools
{
	// A copy of the prefab under the parent, at the parent's origin and scale, on its layer.
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = UnityEngine.Object.Instantiate(prefab);
		go.transform.parent = parent.transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
		go.layer = parent.layer;
		return go;
	}

	public static void SetActive(GameObject go, bool state) { go.SetActive(state); }
}

public class UIRect : MonoBehaviour
{
	public virtual float alpha { get; set; }
}

public class UIWidget : UIRect
{
	public Color color = Color.white;
	public int width = 100;
	public int height = 100;
	public int depth;

	public override float alpha
	{
		get { return color.a; }
		set { color = new Color(color.r, color.g, color.b, Mathf.Clamp01(value)); }
	}
}

public class UIBasicSprite : UIWidget
{
	float fill = 1f;

	public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }
}

public class UISprite : UIBasicSprite
{
	public string spriteName = "";
}

public class UI2DSprite : UIBasicSprite
{
	public Sprite sprite2D;
}

public class UITexture : UIBasicSprite
{
	public Texture mainTexture;
	public Material material;

	// The widget takes the texture's own size.
	public void MakePixelPerfect()
	{
		if (mainTexture != null) {
			width = mainTexture.width;
			height = mainTexture.height;
		}
	}
}

public class UILabel : UIWidget
{
	public string text = "";
	public int fontSize = 16;
	public Color effectColor = Color.black;
}

public class UIPanel : UIRect
{
	float panelAlpha = 1f;
	public int depth;
	public Vector2 clipSoftness;
	public float width = Screen.width;
	public float height = Screen.height;

	public override float alpha { get { return panelAlpha; } set { panelAlpha = Mathf.Clamp01(value); } }

	// The clip region's size; its centre is not used since nothing is drawn.
	public void SetRect(float x, float y, float width, float height)
	{
		this.width = width;
		this.height = height;
	}

	public void SetAnchor(GameObject go) { }

	// Without drawing there is no clip test: a widget is visible when it is active and shown.
	public bool IsVisible(UIWidget w)
	{
		return w.gameObject.activeInHierarchy && w.enabled && w.alpha > 0f && alpha > 0f;
	}
}

public class UIScrollView : MonoBehaviour
{
	public UIPanel panel { get { return GetComponent<UIPanel>(); } }

	public void ResetPosition() { }
}

public class UIGrid : MonoBehaviour
{
	public void Reposition() { }
}

public class UITable : MonoBehaviour
{
	public void Reposition() { }
}

public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnCenterCallback(GameObject centeredObject);

	// Called with the child the view centres on; nothing scrolls here, so nothing is centred.
	public OnCenterCallback onCenter;
}

public class UICamera : MonoBehaviour
{
	// The object under the pointer; there is no pointer here.
	public static GameObject hoveredObject;
}

public class UIButtonColor : MonoBehaviour
{
	public Color defaultColor = Color.white;
	public Color hover = Color.white;
	public Color pressed = Color.white;
}

public class UIButton : UIButtonColor
{
	public string normalSprite = "";
	public string hoverSprite = "";
	public string pressedSprite = "";
}

public class UIToggle : MonoBehaviour
{
	bool state;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	public bool value
	{
		get { return state; }
		set { if (state != value) { state = value; EventDelegate.Execute(onChange); } }
	}
}

public class UIProgressBar : MonoBehaviour
{
	float progress;
	public int numberOfSteps;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	// Clamped to 0..1 and, with steps, snapped to the nearest step.
	public float value
	{
		get { return progress; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (numberOfSteps > 1)
				v = (float)Math.Round(v * (numberOfSteps - 1)) / (numberOfSteps - 1);
			if (v != progress) {
				progress = v;
				EventDelegate.Execute(onChange);
			}
		}
	}

	public void ForceUpdate() { }
}

public class UISlider : UIProgressBar
{
	public float sliderValue { get { return value; } set { this.value = value; } }
}

public class UIInput : MonoBehaviour
{
	string text = "";
	public UILabel label;
	// Run when the user submits the text; there is no keyboard here.
	public List<EventDelegate> onSubmit = new List<EventDelegate>();

	public string value
	{
		get { return text; }
		set { text = value; if (label != null) label.text = value; }
	}
}

public class UIPopupList : MonoBehaviour
{
	// The list whose onChange is running.
	public static UIPopupList current;

	string selection;
	public List<string> items = new List<string>();
	public List<EventDelegate> onChange = new List<EventDelegate>();

	public string value
	{
		get { return selection; }
		set
		{
			if (selection == value)
				return;
			selection = value;
			UIPopupList previous = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = previous;
		}
	}
}

// Plays a tween over duration seconds on the engine's clock once Play is called.
public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;
	float elapsed;
	bool playing;

	public void Play()
	{
		elapsed = 0f;
		playing = true;
		enabled = true;
		Sample(0f);
	}

	void Update()
	{
		if (!playing)
			return;
		elapsed += Time.deltaTime;
		float factor = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
		Sample(factor);
		playing = factor < 1f;
	}

	protected abstract void Sample(float factor);
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void Sample(float factor) { transform.localScale = from + (to - from) * factor; }
}
