using System;
using UnityEngine;

namespace Toolbox.Unity
{
	/// <summary>
	/// Provides some central access of events and delegation of codes.
	/// </summary>
	public class MonoBehaviourWrapper : MonoBehaviour
	{
		/// <summary>
		/// Event that fires when the application pauses state changed.
		/// </summary>
		public event Action<bool> OnApplicationPausedEvent
		{
			add { OnApplicationPaused+=value; }
			remove { OnApplicationPaused-=value; }
		}
		/// <summary>
		/// Event that fires when the application quits.
		/// </summary>
		public event Action OnApplicationQuitEvent
		{
			add { OnApplicationExit+=value; }
			remove { OnApplicationExit-=value; }
		}
		/// <summary>
		/// Event that fires when this onbject destroyed.
		/// </summary>
		public event Action OnDestroyedEvent
		{
			add { OnDestroyed+=value; }
			remove { OnDestroyed-=value; }
		}
		/// <summary>
		/// Event that fires on each update.
		/// </summary>
		public event Action OnUpdateEvent
		{
			add { OnUpdate+=value; }
			remove { OnUpdate-=value; }
		}
	
		/// <summary>
		/// Backing delegates stay null until the first subscriber is added, so each Unity callback
		/// checks for null before invoking.
		/// </summary>
		private Action<bool> OnApplicationPaused = null;
		private Action OnDestroyed = null;
		private Action OnApplicationExit = null;
		private Action OnUpdate = null;

		#region MonoBehaviour	
		/// <summary>
		/// Unity calls this with true when the application pauses and false when it resumes;
		/// subscribers receive that flag unchanged.
		/// </summary>
		private void OnApplicationPause (bool paused)
		{
			if (OnApplicationPaused != null)
				OnApplicationPaused (paused);
		}	
		private void OnDestroy ()
		{
			if (OnDestroyed != null)
				OnDestroyed ();
		}
		/// <summary>
		/// Runs once per frame only while this component is enabled, so disabling it stops
		/// OnUpdateEvent.
		/// </summary>
		private void Update ()
		{
			if (OnUpdate != null)
				OnUpdate ();
		}
		/// <summary>
		/// Called before the application close.
		/// </summary>
		private void OnApplicationQuit ()
		{
			if (OnApplicationExit != null)
				OnApplicationExit ();
		}
		#endregion
	}
}
