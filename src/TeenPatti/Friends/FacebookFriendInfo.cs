/*
 * Holds a Facebook friend's id, name and whether the app is installed, and exposes the id and name
 * through IFriendInfo so a friend row can show them.
 */
using TeenPatti.Friends;
namespace Teenpatti.Friends{
public class FacebookFriendInfo : IFriendInfo {
    public bool Installed;

    public FacebookFriendInfo(long fbId, string name, bool installed) {
        this.UniqueId = fbId;
        this.Name = name;
        this.Installed = installed;
    }

    public long UniqueId { get; private set; }

    public string Name { get; private set; }
}
}
