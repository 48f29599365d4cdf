/*
 * Holds the dealer templates sent through EventDispatcher, both keyed by Id and sorted by
 * DisplayOrder, and passes dealer image loading to AssetBundleManager. The handler is subscribed
 * in Awake and only sees events raised after that. Each received batch replaces the earlier
 * contents.
 */
using System;
using System.Collections.Generic;
using TeenPatti.Network.Packets;
using UnityEngine;

public class DealerManager : MonoBehaviour
{
	public Dictionary<int, DealerTemplatePacketData> Dealers { get; private set; }
	public List<DealerTemplatePacketData> DealersInOrder = new List<DealerTemplatePacketData>();

	EventDispatcher eventDispatcher;

	Texture defaultDealerTex;

	void Awake()
	{
		Dealers = new Dictionary<int, DealerTemplatePacketData>();
		eventDispatcher = FindObjectOfType<EventDispatcher>();

		defaultDealerTex = (Texture)Resources.Load("Dealers/Dealer1");

		eventDispatcher.OnDealersTemplatesReceived += (data) =>
		{
			Dealers.Clear();
			DealersInOrder.Clear();

			foreach (DealerTemplatePacketData dealer in data)
			{
				if (!Dealers.ContainsKey(dealer.Id))
				{
					Dealers.Add(dealer.Id, dealer);
				}
				else
				{
					// When Ids repeat, the later template wins in the dictionary, while
					// DealersInOrder still keeps every item.
					Dealers[dealer.Id] = dealer;
				}
			}

			DealersInOrder.AddRange(data);
			// The subtraction comparer sorts in ascending DisplayOrder.
			DealersInOrder.Sort((p1, p2) => p1.DisplayOrder - p2.DisplayOrder);
		};
	}

	public Texture GetDefaultDealerTex()
	{
		return this.defaultDealerTex;
	}

	public void GetDealerImageById(int id, Action<Texture> onLoaded)
	{
		// The dictionary indexer throws KeyNotFoundException for an id that has not been received.
		AssetBundleManager.instance.GetDealer(Dealers[id], onLoaded);
	}
}
