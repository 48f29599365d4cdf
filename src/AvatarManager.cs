/*
 * Keeps the server's avatar catalogue by id, plus a list sorted for display. The avatar list is
 * only cached when it arrives. The lookup and sorted list are rebuilt when player info loads,
 * because free avatars are unlocked by player level. The list must therefore arrive before player
 * info. Lookups by id fall back to a default avatar; image requests do not.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TeenPatti.Network.Packets;
using UnityEngine;

public class AvatarManager : MonoBehaviour
{
		public List<AvatarPacketData> AvatarsInOrder { get; private set; }
		public Action OnAvatarListPopulated;

		private Dictionary<int, AvatarPacketData> avatarInfo = new Dictionary<int, AvatarPacketData> ();
		private AvatarPacketData[] cachedAvatars;
		private EventDispatcher eventDispatcher;
		private AvatarPacketData defaultAvatarData;
		private GameModel gameModel;

		void Awake ()
		{
				AvatarsInOrder = new List<AvatarPacketData> ();

				gameModel = FindObjectOfType<GameModel> ();
				eventDispatcher = FindObjectOfType<EventDispatcher> ();
				defaultAvatarData = new AvatarPacketData {id = 3, requiredLevel = 1, nickName = "Hoodie Guy", purchased = true};
				eventDispatcher.OnAvatarsListReceived += OnAvatarsReceived;
				eventDispatcher.OnPlayerInfoLoaded += OnPlayerInfoReceived;
				// Indexes directly, so a purchase of an id not in the catalogue throws
				// KeyNotFoundException.
				eventDispatcher.OnAvatarPurchased += (avatarId) => { avatarInfo [avatarId].purchased = true;};
		}

		public void GetAvatarImageById (int id, bool isFront, Action<Texture> onLoaded)
		{
				if (isFront) {
						// No fallback here: an id missing from avatarInfo throws
						// KeyNotFoundException.
						AssetBundleManager.instance.GetFrontAvatar (avatarInfo [id], onLoaded);
				} else {
						AssetBundleManager.instance.GetSideAvatar (avatarInfo [id], onLoaded);
				}
		}

		public string GetAvatarNicknameById (int id)
		{
				if (avatarInfo.ContainsKey (id))
						return avatarInfo [id].nickName;
				return defaultAvatarData.nickName;
		}

		public AvatarPacketData GetAvatarDataById (int id)
		{
				if (avatarInfo.ContainsKey (id))
						return avatarInfo [id];
				return defaultAvatarData;
		}

		public int GetAvatarCount ()
		{
				return avatarInfo.Count;
		}

		private void OnAvatarsReceived (AvatarPacketData[] avatars)
		{
				cachedAvatars = avatars.ToArray ();
		}

		private void OnPlayerInfoReceived ()
		{
				avatarInfo.Clear ();
				AvatarsInOrder.Clear ();
				foreach (var avatarInfoPacket in cachedAvatars) {
						// Marks a free avatar as owned once the level is reached. For example, a
						// level 4 player owns a cost 0 avatar that needs level 3. The flag is
						// never set back to false here.
						if (avatarInfoPacket.cost == 0 && gameModel.ThisPlayer.Level >= avatarInfoPacket.requiredLevel)
								avatarInfoPacket.purchased = true;

						avatarInfo [avatarInfoPacket.id] = avatarInfoPacket;
						if (!AvatarsInOrder.Contains (avatarInfoPacket))
								AvatarsInOrder.Add (avatarInfoPacket);
				}

				// Sorts ascending by displayOrder. For example, orders 2 and 5 give -3, so the
				// avatar with order 2 comes first.
				AvatarsInOrder.Sort (
						(a1, a2) => a1.displayOrder - a2.displayOrder
				);
		}
}
