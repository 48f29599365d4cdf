/*
 * Loads named textures from the DealerAvatars and Gifts Resources folders; a missing asset yields
 * null.
 */
using UnityEngine;
using TeenPatti.Network;
using TeenPatti.Network.Packets;
using TeenPatti.Purchase;

public class ResourceManager : MonoBehaviour {
	public static Texture2D LoadDealerFromResources(string textureName) {
		return (Texture2D)Resources.Load("DealerAvatars/" + textureName);
	}
	
	public static Texture2D LoadGiftFromResources(string textureName) {
		return (Texture2D)Resources.Load("Gifts/" + textureName);
	}
}
