/*
 * Picks the smaller of two long values without a library call.
 */
namespace TeenPatti.Util
{
	public static class MathUtils
	{
		public static long Min(long a, long b)
		{
			// When a equals b, b is returned.
			return a < b ? a : b;
		}
	}
}
