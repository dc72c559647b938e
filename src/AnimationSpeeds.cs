/*
 * Holds the card animation timings, which can all be scaled by one factor.
 */
using System;
using UnityEngine;

[System.Serializable]
public class AnimationSpeeds {
		public float FromDiscardToDeckAnimSpeed = 0.005f;
		public float FromPlayedToDiscardAnimSpeed = 0.01f;		
		public float FromDeckToHandSpeed = .1f;

		/// <summary>
		/// Divides each value by v, so v of 2 turns 0.1 into 0.05.
		/// </summary>
		public void ScaleSpeedsBy (float v) {
			FromDeckToHandSpeed /= v;
			FromDiscardToDeckAnimSpeed /= v;
			FromPlayedToDiscardAnimSpeed /= v;
		}
	}
