/*
 * Maps a width/height ratio to an AspectRatio by checking it against twelve fixed ratios, six wide
 * and six tall, each within a tolerance of 0.01. The two-argument overload only divides and
 * delegates. An unmatched ratio keeps the Wide16x10 default, with an error logged outside play
 * mode. In play mode a ratio wider than 16:9 becomes Wide16x9 and one taller than 9:16 becomes
 * Tall9x16.
 */
using System;
using TeenPatti.AspectRatio;
using UnityEngine;

public static class AspectRatioHelper {
	private const float RATIO_3x4 = 0.75f;
	private const float RATIO_4x3 = 1.33333337f;
	private const float RATIO_3x2 = 1.5f;
	private const float RATIO_2x3 = 0.6666667f;
	private const float RATIO_16x9 = 1.77777779f;
	private const float RATIO_9x16 = 0.5625f;
	private const float RATIO_16x10 = 1.6f;
	private const float RATIO_10x16 = 0.625f;
	private const float RATIO_5x3 = 1.66666663f;
	private const float RATIO_3x5 = 0.6f;
	private const float RATIO_5x4 = 1.25f;
	private const float RATIO_4x5 = 0.8f;
	private const float MAX_DIFFERENCE = 0.01f;
	
	public static AspectRatio GetAspectRatio(float width, float height) {
		// A zero height gives infinity for a positive width, which in play mode becomes Wide16x9.
		// For 0/0 it gives NaN, which matches nothing and stays Wide16x10.
		return GetAspectRatio(width/height);
	}

	public static AspectRatio GetAspectRatio(float aspectRatioToFind) {
		// No two constants lie within 0.02 of each other; the closest pair, 3:5 and 10:16, is
		// 0.025 apart. So at most one branch matches and branch order does not matter: 1920x1200
		// gives 1.6 and yields Wide16x10.
		AspectRatio result = AspectRatio.Wide16x10;
		if (Math.Abs(aspectRatioToFind - RATIO_10x16) < MAX_DIFFERENCE) {
			result = AspectRatio.Tall10x16;
		}
		else if (Math.Abs(aspectRatioToFind - RATIO_16x10) < MAX_DIFFERENCE) {
			result = AspectRatio.Wide16x10;
		}
		else if (Math.Abs(aspectRatioToFind - RATIO_5x3) < MAX_DIFFERENCE) {
			result = AspectRatio.Wide5x3;
		}
		else if (Math.Abs(aspectRatioToFind - RATIO_3x5) < MAX_DIFFERENCE) {
			result = AspectRatio.Tall3x5;
		}
		else if (Math.Abs(aspectRatioToFind - RATIO_5x4) < MAX_DIFFERENCE) {
			result = AspectRatio.Wide5x4;
		}
		else if (Math.Abs(aspectRatioToFind - RATIO_4x5) < MAX_DIFFERENCE) {
			result = AspectRatio.Tall4x5;
		}
		else if (Math.Abs(aspectRatioToFind - RATIO_16x9) < MAX_DIFFERENCE) {
			result = AspectRatio.Wide16x9;
		}
		else if (Math.Abs(aspectRatioToFind - RATIO_9x16) < MAX_DIFFERENCE) {
			result = AspectRatio.Tall9x16;
		}
		else if (Math.Abs(aspectRatioToFind - RATIO_2x3) < MAX_DIFFERENCE) {
			result = AspectRatio.Tall2x3;
		}
		else if (Math.Abs(aspectRatioToFind - RATIO_3x2) < MAX_DIFFERENCE) {
			result = AspectRatio.Wide3x2;
		}
		else if (Math.Abs(aspectRatioToFind - RATIO_3x4) < MAX_DIFFERENCE) {
			result = AspectRatio.Tall3x4;
		}
		else if (Math.Abs(aspectRatioToFind - RATIO_4x3) < MAX_DIFFERENCE) {
			result = AspectRatio.Wide4x3;
		}
		else if (!Application.isPlaying) {
			Debug.LogError("Unsupported aspect ratio: " + aspectRatioToFind + " Add support for it!");
		}
		else if (aspectRatioToFind > RATIO_16x9) {
			result = AspectRatio.Wide16x9;
		}
		else if (aspectRatioToFind < RATIO_9x16) {
			result = AspectRatio.Tall9x16;
		}
		return result;
	}
}
