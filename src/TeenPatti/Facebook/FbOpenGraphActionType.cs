/*
 * Open Graph action types; Change is the only member.
 */
namespace TeenPatti.Facebook
{
	public enum FbOpenGraphActionType {
		Change
	};
}
