/*
 * Holds an action to run after a delay. The owner polls Update, which returns true once the event
 * is finished, whether the action ran or was dropped.
 */
using UnityEngine;
using System;

public class DelayedEvent 
{
	private DateTime timeToExecute;

	private float unityTimeToExecute;

	private Action action;

	public DelayedEvent(double delay, Action action)
	{
		timeToExecute = DateTime.Now.AddSeconds(delay);
		unityTimeToExecute = Time.time + (float)delay;
		
		this.action = action;
	}

	public bool Update()
	{
		if(unityTimeToExecute < Time.time || !ShouldExecute)
		{
			if(ShouldExecute)
			{
				if(action != null)
				{
					action();
				}
			}
			
			return true;
		}
		
		return false;
	}

	private bool ShouldExecute
	{
		get
		{
			// Stays true until more than one wall-clock second has passed beyond the deadline. If
			// Update is first polled later than that, the action is dropped and Update still
			// returns true.
			return (timeToExecute - DateTime.Now).TotalSeconds > -1;
		}
	}
}
