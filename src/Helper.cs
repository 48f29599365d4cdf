/*
 * Static helpers run their coroutines on the single Helper instance that Awake stores, so this
 * component must have woken before they are called. It also has a per-frame chip counter that
 * keeps its state in static fields, and a list of delayed events that Update checks each frame.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

public class Helper : MonoBehaviour
{
	public static Helper instance;

	private List<DelayedEvent> delayedEventTimes = new List<DelayedEvent>();

	private static bool isIncrementingChips;
	private static bool isIncrementingChipsUp;
	private static float incrementSpeed;

	public static string[] SplitString(string text, string splitDelimiter, bool ignoreLast = false)
	{
		var result = text.Split(new string[]{ splitDelimiter }, StringSplitOptions.None);

		// Given "a,b," and ",", Split returns ["a","b",""], and ignoreLast drops the last piece to
		// give ["a","b"].
		return (ignoreLast ? result.Take(result.Length - 1).ToArray() : result);
	}

	public static void ExecuteAfter(float delay, System.Action action)
	{
		instance.StartCoroutine(ExecuteAfterCo(delay, action));
	}
	
	private static IEnumerator ExecuteAfterCo(float delay, System.Action action)
	{
		// WaitForSeconds counts scaled game time, so the delay grows when Time.timeScale is
		// lowered.
		yield return new WaitForSeconds(delay);
		action();
	}

	public static void LoadTextureFromUrl(string url, Action<Texture> callback)
	{
		instance.StartCoroutine(LoadTextureFromUrlCo(url, callback));
	}
	
	private static IEnumerator LoadTextureFromUrlCo(string url, Action<Texture> callback)
	{
		var imageRequest = new WWW(url);
		yield return imageRequest;
		// A response with no bytes passes null to the callback instead of a texture.
		if (imageRequest.size > 0)
		{
			
			callback(imageRequest.texture);
		}
		else
		{
			callback(null);
		}
	}

	/// <summary>
	/// Call this each frame with the value last returned as from. The first call starts a run and
	/// sets the speed to |from - to| * speed. Each call then moves from by deltaTime times that
	/// speed, clamps it at to and multiplies the speed by acceleration. For example, from 0 to 1000
	/// gives a speed of 1700, so a 0.02 s frame moves 34, and the next speed is 1819. Because the
	/// state is static, every caller shares one run.
	/// </summary>
	public static long IncrementValue(long from, long to, float speed = 1.7f, float acceleration = 1.07f)
	{
		if (from == to)
		{
			return to;
		}
		
		long result = 0;

		if (!isIncrementingChips && from != to)
		{
			isIncrementingChips = true;
			isIncrementingChipsUp = from < to;
			incrementSpeed = Mathf.Abs(from - to) * speed;
		}

		if (isIncrementingChips)
		{
			if (isIncrementingChipsUp)
			{
				from += Convert.ToInt64(Time.deltaTime * incrementSpeed);
				if (from >= to)
				{
					from = to;
					isIncrementingChips = false;
				}
			}
			else
			{
				from -= Convert.ToInt64(Time.deltaTime * incrementSpeed);
				if (from <= to)
				{
					from = to;
					isIncrementingChips= false;
				}
			}
			incrementSpeed *= acceleration;
			result = from;
		}
		
		return result;
	}
	
	void Awake()
	{
		instance = this;
	}

	void Update()
	{
		for (int i = 0; i < delayedEventTimes.Count; i++)
		{
			if (delayedEventTimes[i].Update())
			{
				// An event is dropped once its Update reports that it has finished.
				delayedEventTimes.RemoveAt(i);
			}
		}
	}
	
	public void DelayEvent(double delay, System.Action action)
	{
		delayedEventTimes.Add(new DelayedEvent(delay, action));
	}
}
