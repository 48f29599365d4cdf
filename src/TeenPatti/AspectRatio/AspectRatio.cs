/*
 * Screen aspect ratios, each named as either a tall or a wide orientation.
 */
namespace TeenPatti.AspectRatio
{
	public enum AspectRatio {
		Tall2x3,
		Tall3x4,
		Tall9x16,
		Tall10x16,
		Wide3x2,
		Wide4x3,
		Wide16x9,
		Wide16x10,
		Tall3x5,
		Wide5x3,
		Tall4x5,
		Wide5x4
	}
}
