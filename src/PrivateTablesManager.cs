/*
 * Caches the private-table list from the EventDispatcher's OnPrivateTablesListReceived event;
 * PrivateTables stays null until the first event, and each later event replaces it.
 */
using UnityEngine;
using TeenPatti.Network.Packets;

public class PrivateTablesManager : MonoBehaviour {
	public PrivateTablePacketData[] PrivateTables { get; private set; }
	
	private EventDispatcher eventDispatcher;
	
	public PrivateTablesManager() {
	}
	
	private void Awake() {
		eventDispatcher = FindObjectOfType<EventDispatcher>();
		eventDispatcher.OnPrivateTablesListReceived += privateTablesData => {
			PrivateTables = privateTablesData;
		};
	}
}
