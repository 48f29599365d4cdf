/*
 * Passes each OnActivate state on to any StateChangedEvent subscribers, and does nothing when none
 * are attached.
 */
using UnityEngine;

public class CkeckBoxEventHandler : MonoBehaviour 
{
		
	public delegate void StateChangedEventDelegate(bool state);
	public event StateChangedEventDelegate StateChangedEvent;

	void OnActivate(bool state)
	{
		if (StateChangedEvent != null)
		{
			StateChangedEvent(state);	
		}
	}
}
