/*
 * Keeps the gift catalogue sent by the server. Each gifts-config event clears and rebuilds an id
 * lookup and a list sorted by DisplayOrder.
 */
using System.Collections.Generic;
using TeenPatti.Network.Packets;
using UnityEngine;

public class GiftManager : MonoBehaviour
{
	public Dictionary<int, GiftTemplatePacketData> Gifts { get; private set; }
	public List<GiftTemplatePacketData> GiftsInOrder = new List<GiftTemplatePacketData>();
	private EventDispatcher eventDispatcher;

	void Awake()
	{
		Gifts = new Dictionary<int, GiftTemplatePacketData>();
		eventDispatcher = FindObjectOfType<EventDispatcher>();
		eventDispatcher.OnGiftsConfigReceived += data => {
			Gifts.Clear();
			GiftsInOrder.Clear();
			foreach (var gift in data)
			{
				if (!Gifts.ContainsKey(gift.Id))
				{
					Gifts.Add(gift.Id, gift);
				}
				else
				{
					// When an id repeats, the lookup keeps the later entry, but GiftsInOrder still
					// gets every entry.
					Gifts[gift.Id] = gift;
				}
			}

			GiftsInOrder.AddRange(data);
			GiftsInOrder.Sort((p1, p2) => p1.DisplayOrder - p2.DisplayOrder);
		};
	}

	public void GetGiftImageById(int id, System.Action<Texture> onLoaded)
	{
		// The Dictionary indexer throws if id is not in the current catalogue.
		AssetBundleManager.instance.GetGift(Gifts[id], onLoaded);
	}
}
