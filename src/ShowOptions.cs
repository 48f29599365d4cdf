/// <summary>
/// Show-related choices for a player, with NONE as the zero default.
/// </summary>
public enum ShowOptions
{
	NONE,
	SIDESHOW,
	SHOW
}
