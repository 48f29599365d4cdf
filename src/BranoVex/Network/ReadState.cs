/*
 * Two read phases: starting a new read or continuing an earlier one.
 */
namespace BranoVex.Network
{
	public enum ReadState
	{
		Start,
		Continue
	};
}
