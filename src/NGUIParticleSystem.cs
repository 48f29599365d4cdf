/*
 * Emits NGUIParticle instances as children of this object, configured from inspector fields. Play
 * starts, by coroutine name, a steady stream at a fixed or randomised interval and an optional
 * schedule of bursts. It also starts a timer that ends both after LifeTimeOfSystem. That timer
 * clears the remaining children one particle lifetime later. Particles are not kept in a list.
 * They run themselves through their own coroutines, and cleanup removes them by walking this
 * transform's children. Stop ends emission and clears them at once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NGUIParticleSystem : MonoBehaviour 
{
	public enum EmissionType
	{
		Circular = 0,
		Box = 1
	}

	public Sprite Image;

	public int Depth;

	public float EmissionRadius;
	public Vector2 EmissionBox;

	public Vector2 SizeOfParticles;
	public EmissionType Emission;
	public AnimationCurve SizeOverLifetime;
	public float GravityScale;
	/// <summary>
	/// Seconds between emissions, not particles per second; 0 or less turns off continuous emission
	/// in Play.
	/// </summary>
	public float RateOfParticles;
	/// <summary>
	/// In random-rate mode, the smallest delay allowed between emissions.
	/// </summary>
	public float MaxRateOfParticles;
	public float LifetimeOfParticles;
	/// <summary>
	/// Seconds after Play at which continuous emission and bursts stop.
	/// </summary>
	public float LifeTimeOfSystem;
	public float FadeinSpeed;
	public float FadeoutSpeed;
	public float FadeinValue;
	public float FadeoutValue;
	public float Speed;
	public float MinSpeed, MaxSpeed;
	public float MinSizeUniform, MaxSizeUniform;
	public Vector2 MinSize, MaxSize;
	public bool PlayOnAwake;

	public bool ShouldBurst;
	/// <summary>
	/// Burst times in seconds from Play, ascending; BurstAmounts[k] particles go out at
	/// BurstTimes[k].
	/// </summary>
	public float[] BurstTimes;
	public int[] BurstAmounts;

	public bool UseRandomEmissionRate;
	public bool UseRandomForce;
	public bool IsUsingRandomSpeed;
	public bool IsUsingRandomSize;
	public bool IsRandomSizeUniform;

	public bool IsAnimated;
	public string AnimationPath;
	public int FPS;

	public Vector2 Force;
	public float Rotation;

	void Start()
	{
		if (PlayOnAwake)
			Play();
	}

	public void Play()
	{
		// Coroutines are stopped by the same names they were started with; stopping first makes
		// Play restart rather than run a second copy.
		StopCoroutine("PlayParticleSystemCo");
		StopCoroutine("StopParticleSystemCo");
		StopCoroutine("PlayParticleBurstsCo");
		
		// With no positive rate the timed stop is not started either, so bursts run to the end and
		// their particles remove themselves.
		if (RateOfParticles > 0)
		{
			StartCoroutine("PlayParticleSystemCo");
			// The string overload passes LifeTimeOfSystem as the delay argument.
			StartCoroutine("StopParticleSystemCo", LifeTimeOfSystem);
		}
		
		if (ShouldBurst)
		{
			// Any exception raised while starting the burst coroutine is discarded.
			try
			{
				StartCoroutine("PlayParticleBurstsCo");
			}
			catch{}
		}
	}

	public void Stop()
	{
		StopCoroutine("PlayParticleSystemCo");
		StopCoroutine("StopParticleSystemCo");
		StopCoroutine("PlayParticleBurstsCo");
		// Unlike the timed stop, this removes live particles at once.
		DestroyAllParticles();
	}

	IEnumerator PlayParticleSystemCo()
	{
		while (true)
		{
			NGUIParticle particle = CreateParticle(gameObject, Image, Depth, SizeOfParticles, 
			                                       Emission, LifetimeOfParticles, FadeoutValue, Speed, SizeOverLifetime, GravityScale, 
			                                       IsUsingRandomSpeed, MinSpeed, MaxSpeed, 
			                                       IsUsingRandomSize, IsRandomSizeUniform, MinSize, MaxSize, MinSizeUniform, MaxSizeUniform,
			                                       IsAnimated, AnimationPath, FPS,
			                                       EmissionBox, EmissionRadius,
			                                       Force,
			                                       Rotation,
			                                       FadeinValue, UseRandomForce, FadeinSpeed, FadeoutSpeed);

			if (UseRandomEmissionRate)
			{
				// Random.value * Rate picks a delay from 0 to Rate, raised to at least
				// MaxRateOfParticles; with Rate 1 and Max 0.3, a draw of 0.1 waits 0.3 s and a
				// draw of 0.8 waits 0.8 s.
				float emissionDelay = Random.value * RateOfParticles;
				
				if (emissionDelay < MaxRateOfParticles) emissionDelay = MaxRateOfParticles;

				yield return new WaitForSeconds(emissionDelay);
			}
			else
			{
				yield return new WaitForSeconds(RateOfParticles);
			}
		}
	}

	IEnumerator PlayParticleBurstsCo()
	{
		// With times {0.5, 1.5} and amounts {10, 5}: wait 0.5 s, emit 10, wait 1 s, then the final
		// loop emits 5.
		yield return new WaitForSeconds(BurstTimes[0]);
		// Each pass emits the amount for the previous time and then waits out the gap to the next
		// one; the last amount goes out after the loop with no wait after it.
		for (int i = 1; i < BurstTimes.Length; i++)
		{
			// Create each "burst"
			for (int p = 0; p < BurstAmounts[i - 1]; p++)
			{
				NGUIParticle particle = CreateParticle(gameObject, Image, Depth, SizeOfParticles, 
				                                       Emission, LifetimeOfParticles, FadeoutValue, Speed, SizeOverLifetime, GravityScale, 
				                                       IsUsingRandomSpeed, MinSpeed, MaxSpeed, 
				                                       IsUsingRandomSize, IsRandomSizeUniform, MinSize, MaxSize, MinSizeUniform, MaxSizeUniform,
				                                       IsAnimated, AnimationPath, FPS,
				                                       EmissionBox, EmissionRadius,
				                                       Force, 
				                                       Rotation, FadeinValue, UseRandomForce, FadeinSpeed, FadeoutSpeed);
			}

			yield return new WaitForSeconds(BurstTimes[i] - BurstTimes[i - 1]);
		}
		
		// Uses the last amount, which pairs with the last time when both arrays have the same
		// length.
		for (int p = 0; p < BurstAmounts[BurstAmounts.Length - 1]; p++)
		{
			NGUIParticle particle = CreateParticle(gameObject, Image, Depth, SizeOfParticles, 
			                                       Emission, LifetimeOfParticles, FadeoutValue, Speed, SizeOverLifetime, GravityScale, 
			                                       IsUsingRandomSpeed, MinSpeed, MaxSpeed, 
			                                       IsUsingRandomSize, IsRandomSizeUniform, MinSize, MaxSize, MinSizeUniform, MaxSizeUniform,
			                                       IsAnimated, AnimationPath, FPS,
			                                       EmissionBox, EmissionRadius,
			                                       Force, 
			                                       Rotation, FadeinValue, UseRandomForce, FadeinSpeed, FadeoutSpeed);
		}
	}

	IEnumerator StopParticleSystemCo(float delay)
	{
		yield return new WaitForSeconds(delay);

		StopCoroutine("PlayParticleSystemCo");
		StopCoroutine("PlayParticleBurstsCo");

		// Waits one particle lifetime so the last emitted particles can finish before the rest are
		// cleared.
		yield return new WaitForSeconds(LifetimeOfParticles);

		DestroyAllParticles();
	}

	void DestroyAllParticles()
	{
		// Children are gathered first so the hierarchy is not changed while it is being
		// enumerated; every child of this object is removed, particle or not.
		List<GameObject> children = new List<GameObject>();
		
		foreach (Transform child in transform) children.Add(child.gameObject);
		
		children.ForEach(child => Destroy(child));
	}

	NGUIParticle CreateParticle(GameObject parentObject, Sprite image, int depth,
	                            Vector2 size, 
	                            EmissionType emission, 
	                            float lifetime, float fadeoutValue, float speed, AnimationCurve sizeOverLifetime, 
	                            float gravityScale, 
	                            bool isUsingRandomSpeed, 
	                            float minSpeed, float maxSpeed, 
	                            bool isUsingRandomSize,
	                            bool isRandomSizeUniform, 
	                            Vector2 minSize, Vector2 maxSize,
	                            float minSizeUniform, float maxSizeUniform, 
	                            bool isAnimated, string animationPath, int fps, Vector2 emissionBox, float emissionRadius,
	                            Vector2 force,
	                            float rotation,
	                            float fadeinValue, bool useRandomForce, float fadeinSpeed, float fadeoutSpeed)
	{
		// The particle runs itself through coroutines on its own sprite, so callers need not keep
		// the returned object.
		NGUIParticle particle = new NGUIParticle(parentObject, image, depth, 
		                                         size, 
		                                         emission, lifetime, fadeoutValue, speed, sizeOverLifetime, gravityScale, 
		                                         isUsingRandomSpeed, minSpeed, maxSpeed,
		                                         isUsingRandomSize, isRandomSizeUniform, minSize, maxSize, minSizeUniform, maxSizeUniform,
		                                         isAnimated, animationPath, fps, 
		                                         emissionBox, emissionRadius,
		                                         force, 
		                                         rotation,
		                                         fadeinValue, useRandomForce, fadeinSpeed, fadeoutSpeed);

		return particle;
	}

	void OnDrawGizmos()
	{
		// Draws the emission area in the Scene view: the full box, or a sphere of the emission
		// radius.
		Gizmos.color = Color.red;

		if (Emission == EmissionType.Box)
		{
			Gizmos.DrawWireCube(transform.position, new Vector3(EmissionBox.x, EmissionBox.y, 0));
		}
		else if (Emission == EmissionType.Circular)
		{
			Gizmos.DrawWireSphere(transform.position, EmissionRadius);
		}
	}
}
