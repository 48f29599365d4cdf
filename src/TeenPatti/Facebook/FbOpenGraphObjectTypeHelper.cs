/*
 * Maps an Open Graph object type plus parameter to a relative page name: avatar with "7" gives
 * "avatar_7.html", and every other type gives an empty string.
 */
namespace TeenPatti.Facebook{
public static class FbOpenGraphObjectTypeHelper {
    public static string ObjectURL(this FbOpenGraphObjectType type, string param) {
        switch (type) {
            case FbOpenGraphObjectType.avatar:
                return string.Format("avatar_{0}.html", param);
        }
        return string.Empty;
    }
}
}
