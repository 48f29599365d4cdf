/*
 * Open Graph object types; avatar, written in lowercase, is the only member.
 */
namespace TeenPatti.Facebook
{
	public enum FbOpenGraphObjectType {
		avatar
	};
}
