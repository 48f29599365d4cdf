/*
 * Tagged image group inside the share popup: ImageType is the key the popup uses to find this
 * group. Enabling or disabling its object starts or stops every particle system found under its
 * Particles child.
 */
using UnityEngine;

using TeenPatti;

namespace TeenPatti.Notification {
	public class FacebookSharePopupImage : MonoBehaviour {

		//------------------------------------------------------------------
		//------------------------------------------------------------------

		public GameRewardType ImageType;

		//------------------------------------------------------------------
		//------------------------------------------------------------------

		private NGUIParticleSystem[] particles;

		//------------------------------------------------------------------
		//------------------------------------------------------------------
		
		private void Awake() {

			// The array is collected once in Awake, and OnEnable and OnDisable walk this same
			// array, so particle systems added under Particles later are not played or stopped.
			particles = transform.FindChild("Particles").GetComponentsInChildren<NGUIParticleSystem>();
		}
		
		//------------------------------------------------------------------
		//------------------------------------------------------------------
		
		public void OnEnable() {

			foreach (var p in particles) {

				p.Play();
			}
		}

		//------------------------------------------------------------------
		//------------------------------------------------------------------
		
		public void OnDisable() {

			foreach (var p in particles) {
				
				p.Stop();
			}
		}
		
		//------------------------------------------------------------------
		//------------------------------------------------------------------

	}

}
