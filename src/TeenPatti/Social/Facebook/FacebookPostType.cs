/*
 * Facebook post kinds; OTHER is the only member.
 */
namespace TeenPatti.Social.Facebook
{
	public enum FacebookPostType {
		OTHER
	}
}
