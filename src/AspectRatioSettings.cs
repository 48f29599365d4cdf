/*
 * Keeps a snapshot of this object's layout for each screen aspect ratio and reapplies the matching
 * snapshot when the component is enabled. A snapshot holds the world position, local scale, NGUI
 * panel size and clip softness, and widget size. OnEnable classifies the current screen through
 * AspectRatioHelper and passes the result to UpdateAspectRatio, which applies the first matching
 * entry in Settings. SaveAspectRatio works only in the editor outside play mode and records the
 * current values under CurrentAspectRatio. OnlyAffectScrollView and AffectWidget decide which
 * values are saved to an existing entry or applied.
 */
using System.Collections.Generic;
using System.Linq;
using TeenPatti.AspectRatio;
using UnityEngine;

[ExecuteInEditMode]
public class AspectRatioSettings : MonoBehaviour
{
	/// <summary>
	/// When true, position and scale are neither applied nor copied into an existing entry, so only
	/// the panel and widget values change.
	/// </summary>
	public bool OnlyAffectScrollView;
	/// <summary>
	/// Decides whether widget width and height are applied or re-saved into an existing entry; a
	/// newly added entry records widget size either way.
	/// </summary>
	public bool AffectWidget;
	public List<AspectRatioSetting> Settings;

	/// <summary>
	/// This is the key SaveAspectRatio stores values under; UpdateAspectRatio looks up the ratio it
	/// is given and leaves this field unchanged.
	/// </summary>
	public TeenPatti.AspectRatio.AspectRatio CurrentAspectRatio;
	/// <summary>
	/// Null when no entry matches the last looked-up ratio, in which case nothing is applied.
	/// </summary>
	private AspectRatioSetting CurrentSetting;

	public bool Save;
	public bool UpdateNow;

	[System.Serializable]
	public class AspectRatioSetting
	{
		public TeenPatti.AspectRatio.AspectRatio AspectRatio;
		public Vector3 Scale;
		public Vector3 Position;
		public float PanelWidth;
		public float PanelHeight;
		public Vector2 ClipSoftness;
		public int WidgetWidth;
		public int WidgetHeight;

		public AspectRatioSetting(TeenPatti.AspectRatio.AspectRatio ratio, Vector3 scale, Vector3 position, float panelWidth, float panelHeight, Vector2 clipSoftness, int widgetWidth, int widgetHeight)
		{
			AspectRatio = ratio;
			Scale = scale;
			Position = position;
			PanelWidth = panelWidth;
			PanelHeight = panelHeight;
			ClipSoftness = clipSoftness;
			WidgetWidth = widgetWidth;
			WidgetHeight = widgetHeight;
		}
	}

	void OnEnable()
	{
		UIPanel panel = gameObject.GetComponent<UIPanel>();

		if (panel != null)
		{
			// Clearing the anchor target keeps NGUI anchoring from driving the panel, so the rect
			// restored from the setting can take effect.
			panel.SetAnchor((GameObject)null);
		}

		// The float casts avoid integer division: 1920x1080 gives 1.777… rather than 1, and
		// AspectRatioHelper maps that value to an AspectRatio.
		UpdateAspectRatio(AspectRatioHelper.GetAspectRatio(((float)Screen.width / (float)Screen.height)));
	}

	void SaveAspectRatio()
	{
		if (Application.isEditor && !Application.isPlaying)
		{
			// Only the first entry for a ratio is found here and in GetSetting, so later
			// duplicates are never updated or applied.
			AspectRatioSetting setting = Settings.FirstOrDefault(s => s.AspectRatio == CurrentAspectRatio);

			if (setting == null)
			{
				UIPanel panel = gameObject.GetComponent<UIPanel>();
				UIWidget widget = gameObject.GetComponent<UIWidget>();
				// A new entry records position and scale whatever OnlyAffectScrollView says, and
				// it stores zeros when there is no panel or widget.
				Settings.Add(new AspectRatioSetting(CurrentAspectRatio, gameObject.transform.localScale, gameObject.transform.position, panel == null ? 0 : panel.width, panel == null ? 0 : panel.height, panel == null ? Vector2.zero : panel.clipSoftness, widget == null ? 0 : widget.width, widget == null ? 0 : widget.height));
			}
			else
			{
				if (!OnlyAffectScrollView)
				{
					setting.Position = gameObject.transform.position;
					setting.Scale = gameObject.transform.localScale;
				}

				UIPanel panel = gameObject.GetComponent<UIPanel>();

				if (panel != null)
				{
					setting.PanelWidth = panel.width;
					setting.PanelHeight = panel.height;
					setting.ClipSoftness = panel.clipSoftness;
				}

				if (AffectWidget)
				{
					// UISprite is checked before the general UIWidget, in the same order
					// UpdateAspectRatio uses when applying.
					UISprite widget = gameObject.GetComponent<UISprite>();

					if (widget != null)
					{
						setting.WidgetWidth = widget.width;
						setting.WidgetHeight = widget.height;
					}
					else
					{
						UIWidget widget2 = gameObject.GetComponent<UIWidget>();

						if (widget2 != null)
						{
							setting.WidgetWidth = widget2.width;
							setting.WidgetHeight = widget2.height;
						}
					}
				}
			}
		}
		else
		{
			Debug.LogError("Failed to save aspect ratio - must be in editor and not in play mode");
		}
	}

	void UpdateAspectRatio(TeenPatti.AspectRatio.AspectRatio aspectRatio)
	{
		CurrentSetting = GetSetting(aspectRatio);

		if (CurrentSetting != null)
		{
			UIPanel panel = gameObject.GetComponent<UIPanel>();

			// Changes are applied only when position, scale, panel width or clip softness differ,
			// so a difference in panel height or widget size alone does not trigger them.
			if (CurrentSetting.Position != gameObject.transform.position || CurrentSetting.Scale != gameObject.transform.localScale || (panel != null && (CurrentSetting.PanelWidth != panel.width || CurrentSetting.ClipSoftness != panel.clipSoftness)))
			{
				if (!OnlyAffectScrollView)
				{
					gameObject.transform.position = CurrentSetting.Position;
					gameObject.transform.localScale = CurrentSetting.Scale;
				}

				if (AffectWidget)
				{
					UISprite widget = gameObject.GetComponent<UISprite>();

					if (widget != null)
					{
						widget.width = CurrentSetting.WidgetWidth;
						widget.height = CurrentSetting.WidgetHeight;
					}
					else
					{
						UIWidget widget2 = gameObject.GetComponent<UIWidget>();

						if (widget2 != null)
						{
							widget2.width = CurrentSetting.WidgetWidth;
							widget2.height = CurrentSetting.WidgetHeight;
						}
					}
				}

				// Fetches the panel again and relies on Unity's object-to-bool conversion, which
				// is false for a missing or destroyed component.
				if (panel = gameObject.GetComponent<UIPanel>())
				{
					panel.SetRect(0, 0, CurrentSetting.PanelWidth, CurrentSetting.PanelHeight);
					panel.clipSoftness = CurrentSetting.ClipSoftness;
				}
			}
		}
	}

	/// <summary>
	/// Scans the list in order and returns the first entry with the ratio, or null when Settings is
	/// null or nothing matches.
	/// </summary>
	AspectRatioSetting GetSetting(TeenPatti.AspectRatio.AspectRatio aspectRatio)
	{
		AspectRatioSetting setting = null;

		if (Settings != null)
		{
			foreach (AspectRatioSetting s in Settings)
			{
				if (s.AspectRatio == aspectRatio)
				{
					setting = s;
					break;
				}
			}
		}

		return setting;
	}
}
