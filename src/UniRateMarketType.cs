/// <summary>
/// Store targets for UniRate; GooglePlay has ordinal zero.
/// </summary>
public enum UniRateMarketType
{
	GooglePlay,
	AmazonAppstore
}
