/*
 * Pings the ConnectionManager's IP in a coroutine, yielding each frame until the ping is done,
 * then sets the PingBarFg sprite's fill by round-trip time in 500 ms bands. For example, under 500
 * gives full bars, 1200 gives 0.6, and 2000 or more gives 0.2.
 */
using UnityEngine;
using System.Collections;
using Assets.Scripts.Network;

public class PingBars : MonoBehaviour 
{
	UISprite pingSprite;

	void Awake () {


		pingSprite = transform.FindChild("PingBarFg").GetComponent<UISprite>();
	}

	public void UpdatePing () {
		StartCoroutine(GetPing(ConnectionManager.instance.ConnectionIp));
	}

	IEnumerator GetPing(string ipAddress){

		Ping pinger = new Ping(ipAddress);
		
		while(!pinger.isDone){
			yield return null;
		}

		UpdatePingVisually(pinger.time);
	}


	private void UpdatePingVisually(int pingValue){
		float fillPercentage = .2f;

		if(pingValue < 500){
			fillPercentage = 1;
		}else if(pingValue < 1000){
			fillPercentage = .8f;
		}else if(pingValue < 1500){
			fillPercentage = .6f;
		}else if (pingValue < 2000){
			fillPercentage = .4f;
		}

		pingSprite.fillAmount = fillPercentage;
	}

}
