/*
 * Holds one player's profile fields for the profile popup. The full constructor converts the
 * registration timestamp through DateUtil into an invariant M/d/yyyy string. The short constructor
 * sets only name, avatar, gift, id and experience, leaving RegDate and PlayerStats null and the
 * other fields at their defaults.
 */
using System.Globalization;
using Toolbox.Util;
using TeenPatti.Network.Packets;

public class ProfileData {
	public string DisplayName;
	public long UniqueId;
	public long FbId;
	public string RegDate;
	public long BiggestChipsLevel;
	public int AvatarId;
	public PublicPlayerStats PlayerStats;
	public bool HasVipBadge;
	public int GiftId;
	public long Experience;
	public bool IsBlocked;

	public ProfileData(string name, int avatarId, long fbId, long regDate, long biggestChipsLevel, PublicPlayerStats playerStats, long uniqueId, bool hasVipBadge, long experience, bool isBlocked) {
		DisplayName = name;
		UniqueId = uniqueId;
		FbId = fbId;
		BiggestChipsLevel = biggestChipsLevel;
		AvatarId = avatarId;
		PlayerStats = playerStats;
		// ProfilePopupView parses this string back with ParseExact and the same invariant M/d/yyyy
		// pattern, so both formats must change together.
		this.RegDate = DateUtil.GetDateTime(regDate).ToString("M/d/yyyy", CultureInfo.InvariantCulture);
		HasVipBadge = hasVipBadge;
		this.Experience = experience;
		this.IsBlocked = isBlocked;
	}

	public ProfileData(string name, int avatarId, int giftId, long uniqueId, long experience) {
		this.DisplayName = name;
		this.AvatarId = avatarId;
		this.GiftId = giftId;
		this.UniqueId = uniqueId;
		this.Experience = experience;
	}

	public override string ToString() {
		return "ProfileData:  UniqueId: " + UniqueId + "FbId: " + FbId + " PlayerStats: " + PlayerStats + "BiggestChipsLevel: " + BiggestChipsLevel + " RegDate: " + RegDate + " AvatarId: " + AvatarId;
	}
}
