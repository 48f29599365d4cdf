/*
 * Plays named sound effects from the clips assigned in the inspector, and controls the theme music
 * on this object's AudioSource. Sound volume is 1 or 0 depending on SettingsManager.IsSoundOn,
 * read each time something starts playing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AudioPlayer : MonoBehaviour
{
		public AudioClip[] audioClips;

		private AudioSource themeMusicSource;
		private List<AudioSource> audioSouces = new List<AudioSource> ();

		/// <summary>
		/// Adds one AudioSource per clip so several sounds can play at once. Sounds are found later
		/// by clip name.
		/// </summary>
		void Awake ()
		{
				foreach (AudioClip clip in audioClips) {
						AudioSource source = gameObject.AddComponent<AudioSource> ();
						source.clip = clip;
						audioSouces.Add (source);
				}
		}

		void Start ()
		{
				// This runs in Start, after Awake has added the clip sources to this object.
				themeMusicSource = GetComponent<AudioSource> ();
		}

		/// <summary>
		/// Returns the first source whose clip has this name, or null if none matches.
		/// </summary>
		AudioSource SourceForName (string name)
		{
				foreach (AudioSource source in audioSouces) {
						if (source.clip.name == name)
								return source;
				}
				return null;
		}

		public void PlayAudio (string name, bool isLooping = false, bool stoppable = false, float delay = 0)
		{
				AudioSource source = SourceForName (name);
				source.volume = SettingsManager.IsSoundOn ? 1 : 0;
				StartCoroutine (PlayAudioCo (source, isLooping, stoppable, delay));
		}

		/// <summary>
		/// With a delay, waits and then restarts itself with a delay of 0. Stoppable sounds use
		/// Play with the loop flag. Other sounds use PlayOneShot, which ignores isLooping.
		/// </summary>
		IEnumerator PlayAudioCo (AudioSource source, bool isLooping, bool stoppable, float delay)
		{
				if (delay == 0) {
						if (stoppable) {
								source.loop = isLooping;
								source.Play ();
						} else {
								source.PlayOneShot (source.clip);
						}
				} else {
						yield return new WaitForSeconds (delay);
						StartCoroutine (PlayAudioCo (source, isLooping, stoppable, 0));
				}
		}

		public void SetThemeMusicVolume (float volume)
		{
				themeMusicSource.volume = volume;
		}

		public void PlayThemeMusic ()
		{
				if (themeMusicSource != null) {
						themeMusicSource.volume = SettingsManager.IsSoundOn ? 1 : 0;
						themeMusicSource.Play ();
				}
		}

		public void StopThemeMusic ()
		{
				if (themeMusicSource != null) {
						themeMusicSource.Stop ();
				}
		}

		public void StopAudio (string name)
		{
				AudioSource source = SourceForName (name);
				source.Stop ();
		}
}
