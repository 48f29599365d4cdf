/*
 * Fixed game constants: the client version number and the limit of four seats per table.
 */
namespace TeenPatti.Config 
{
	public static class TeenPattiGameConfig 
	{
		public const int CLIENT_VERSION_NUMBER = 1;
		public const int MAX_SEATS_PER_TABLE = 4;
	}
}
