/*
 * Builds one UI sprite particle as a child of the emitter. Every behaviour runs in coroutines
 * started on that sprite: fade in, fade out, movement, frame animation and a timed destroy.
 * Destroying the sprite's GameObject at the end of the lifetime ends all of them. The constructor
 * first resolves the random options, such as size, speed, force and spin direction. It then starts
 * the coroutines and places the particle.
 */
using UnityEngine;
using System.Collections;

public class NGUIParticle 
{
	UI2DSprite sprite;
	NGUIParticleSystem.EmissionType emission;

	Vector2 size;

	float lifetime, fadeinValue, fadeoutValue;
	float speed=1;
	AnimationCurve sizeOverTime;
	float gravityScale;
	Vector2 direction;
	bool isAnimated;

	Vector2 emissionBox;
	float emissionRadius;

	float timeAlive;

	Sprite[] animatedSprites;
	int animatedIndex;

	float fpsWait;

	Vector2 force;
	float rotation;
	int rotationDirection;
	float fadeinSpeed, fadeoutSpeed;

	public NGUIParticle(GameObject parentObject, Sprite texture, int depth, 
	                    Vector2 size, NGUIParticleSystem.EmissionType emission, 
	                    float lifetime, float fadeoutValue, float speed, AnimationCurve sizeOverTime, 
	                    float gravityScale, 
	                    bool isUsingRandomSpeed, 
	                    float minSpeed, float maxSpeed, 
	                    bool isUsingRandomSize, 
	                    bool isRandomSizeUniform,
	                    Vector2 minSize, Vector2 maxSize,
	                    float minSizeUniform, float maxSizeUniform,
	                    bool isAnimated, string animationPath, int fps,
	                    Vector2 emissionBox, float emissionRadius,
	                    Vector2 force,
	                    float rotation,
	                    float fadeinValue,
						bool isRandomForce, float fadeinSpeed, float fadeoutSpeed)
	{
		this.rotation = rotation;
		this.sizeOverTime = sizeOverTime;

		// Random sign for the per-step rotation, so particles spin either way.
		rotationDirection = Random.value < 0.5f ? -1 : 1;

		// Seconds per animation frame; fps 20 gives 0.05 s.
		fpsWait = 1f / fps;

		// Non-positive fade speeds fall back to 2 alpha units per second, a half-second fade.
		if (fadeinSpeed > 0) this.fadeinSpeed = fadeinSpeed;
		else this.fadeinSpeed = 2;

		if (fadeoutSpeed > 0) this.fadeoutSpeed = fadeoutSpeed;
		else this.fadeoutSpeed = 2;

		// Each axis is drawn on its own from -force to +force, so a force of (4, 2) gives any
		// vector in that rectangle.
		if (isRandomForce) this.force = new Vector2(Random.Range(-force.x, force.x), Random.Range(-force.y, force.y));
		else this.force = force;

		animatedSprites = Resources.LoadAll<Sprite>(animationPath);

		this.emission = emission;

		this.emissionRadius = emissionRadius;
		this.emissionBox = emissionBox;

		this.isAnimated = isAnimated;

		this.gravityScale = gravityScale;

		GameObject obj = new GameObject("NGUIParticle", typeof(UI2DSprite));
		sprite = obj.GetComponent<UI2DSprite>();
		sprite.gameObject.layer=8;
		// World position is copied from the emitter before parenting, so Position offsets from the
		// emitter centre.
		sprite.transform.position = parentObject.transform.position;
		sprite.transform.parent = parentObject.transform;
		sprite.transform.localScale = Vector3.one;
		sprite.sprite2D = texture;
		sprite.depth = depth;

		if (isUsingRandomSize)
		{
			if (isRandomSizeUniform)
			{

				float newSize = Random.Range(minSizeUniform, maxSizeUniform);
				this.size = new Vector2(newSize, newSize);
			}
			else
			{
				Vector2 newSize = new Vector2(Random.Range(minSize.x, maxSize.x), Random.Range(minSize.y, maxSize.y));

				this.size = newSize;
			}
		}
		else this.size = size;

		// Sizes are truncated to whole pixels, so 12.7 becomes 12.
		sprite.width = (int) this.size.x;
		sprite.height = (int) this.size.y;

		this.lifetime = lifetime;
		this.fadeinValue = fadeinValue;
		this.fadeoutValue = fadeoutValue;

		if (isUsingRandomSpeed)
		{
			this.speed = Random.Range(minSpeed, maxSpeed);
		}
		else
		{
			this.speed = speed;
		}

		// Move runs before Position: StartCoroutine runs MoveCo's first step at once with the
		// direction still unset, then Position overwrites the position and sets the direction used
		// from the next step.
		FadeIn();
		FadeOut();
		Move();
		if (isAnimated) Animate();
		Position();
		Destroy();
	}

	void Destroy()
	{
		sprite.StartCoroutine(DestroyCo());
	}

	void Animate()
	{
		sprite.StartCoroutine(AnimateCo());
	}

	IEnumerator AnimateCo()
	{
		while(true)
		{
			// Frames 0 through Length - 2 are cycled; the index resets once it passes Length - 2.
			if (animatedIndex > animatedSprites.Length - 2) animatedIndex = 0;

			sprite.sprite2D = animatedSprites[animatedIndex++];
			
			yield return new WaitForSeconds(fpsWait);
			// Each frame waits fpsWait and then until the next physics step.
			yield return new WaitForFixedUpdate();
		}
	}

	void Position()
	{
		Vector2 newPosition = Vector2.zero;

		if (emission == NGUIParticleSystem.EmissionType.Circular)
		{
			float angle = Random.Range(0f, 360f) * Mathf.Deg2Rad;

			// Sin for x and Cos for y measure the angle from the +y axis; radius 10 at 90 degrees
			// starts the particle 10 units right of the emitter.
			newPosition = new Vector2(sprite.transform.position.x + emissionRadius * Mathf.Sin(angle), 
			                          sprite.transform.position.y + emissionRadius * Mathf.Cos(angle));

			// With no radius every particle starts at the centre, so a random direction in the
			// square from -1 to 1 replaces the outward one.
			if (emissionRadius <= 0)
				direction = new Vector2(Random.Range(-1f, 1f), Random.Range(-1f, 1f));
			else
				direction= (newPosition - (Vector2)sprite.transform.position).normalized;
		}
		else if (emission == NGUIParticleSystem.EmissionType.Box)
		{
			// Half extents centre the spawn area on the emitter at the full size of emissionBox.
			Vector2 size = new Vector2(emissionBox.x / 2, emissionBox.y / 2);

			newPosition = new Vector2(sprite.transform.position.x + Random.Range(-size.x, size.x), 
			                          sprite.transform.position.y + Random.Range(-size.y, size.y));
		}

		// For Box emission Move has zeroed the direction, so box particles move by force alone.
		direction += force;

		sprite.transform.position = new Vector3(newPosition.x, newPosition.y, 0);
	}

	void Move()
	{
		if (emission == NGUIParticleSystem.EmissionType.Box)
		{
			direction = Vector3.zero;
		}
		
		sprite.StartCoroutine(MoveCo());
	}

	void FadeIn()
	{
		sprite.StartCoroutine(FadeInCo());
	}

	void FadeOut()
	{
		sprite.StartCoroutine(FadeOutCo());
	}
	
	IEnumerator DestroyCo()
	{
		yield return new WaitForSeconds(lifetime);

		// Destroying the GameObject also ends every coroutine started on its sprite.
		GameObject.Destroy(sprite.gameObject);
	}


	IEnumerator MoveCo()
	{
		while(true)
		{
			timeAlive += Time.deltaTime;
			
			// Steps are not scaled by time: each 0.02 s step moves by direction * speed, so
			// direction (1, 0) at speed 2 moves 2 local units per step.
			sprite.transform.localPosition += new Vector3(direction.x, direction.y, 0) * speed;
			// The per-step vertical offset grows with timeAlive, so the gravity drift speeds up
			// over time; positive gravityScale moves up, negative down.
			sprite.transform.localPosition += new Vector3(0, gravityScale * (timeAlive) * (1), 0);
			
			sprite.transform.Rotate(new Vector3(0, 0, rotation) * rotationDirection);
			
			// Size
			sprite.transform.localScale = new Vector3(1, 1, 0) * sizeOverTime.Evaluate(timeAlive);

			yield return new WaitForSeconds(0.02f);
		}
	}

	IEnumerator FadeInCo()
	{
		// fadeinValue is the share of lifetime spent invisible; lifetime 2 and 0.25 keep alpha at
		// 0 for 0.5 s.
		if (fadeinValue != 0)
		{
			sprite.alpha = 0;
			yield return new WaitForSeconds(lifetime * fadeinValue);

			while (sprite.alpha < 1)
			{
				sprite.alpha += Time.deltaTime * fadeinSpeed;
				yield return new WaitForFixedUpdate();
			}

			// Clamps the overshoot from the last increment.
			sprite.alpha = 1;
		}
	}

	IEnumerator FadeOutCo()
	{
		if (fadeoutValue != 0)
		{
			// With lifetime 2, fadeoutValue 0.5 and speed 2, fading starts at 1 s and alpha nears
			// 0 at 1.5 s; the loop keeps subtracting until DestroyCo removes the object.
			yield return new WaitForSeconds(lifetime * fadeoutValue);

			while (true)
			{
				sprite.alpha -= Time.deltaTime * fadeoutSpeed;
				yield return new WaitForFixedUpdate();
			}
		}
	}
}
