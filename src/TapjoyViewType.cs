/// <summary>
/// Kinds of Tapjoy views that can be displayed.
/// </summary>
public enum TapjoyViewType
{
	OFFERWALL,
	FULL_SCREEN_AD,
	VIDEO_AD
}
