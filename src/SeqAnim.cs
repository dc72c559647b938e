/*
 * Plays a list of anims in order, starting one more each interval seconds. It ends once every anim
 * has been started and all of them report ended. An interval of zero instead polls every anim
 * together on each read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SeqAnim : ICardAnim {
    public float interval = .1f;

	public SeqAnim() {
	}
	public SeqAnim(float ivl) {
		this.interval = ivl;
	}

	private List<ICardAnim> mSeq = new List<ICardAnim>();

	public bool IsEmpty {
		get {
			return mSeq.Count == 0;
		}
	}

	public void AddAnim (ICardAnim anim) {
		mSeq.Add (anim);
	}

	int mNextAnimIdx;
	float mPlayingStartTime;

	/// <summary>
	/// Counts one more started anim, capped at the list size, and restarts the interval timer.
	/// </summary>
	void StartNextAnim() {
		if (mNextAnimIdx < mSeq.Count) {
			mNextAnimIdx++;
			mPlayingStartTime = Time.time;
		}
	}

	public bool IsEnded {
		get {			
			if (interval == 0.0f) {
				bool isEnded = true;
				foreach (var o in mSeq) {
					if (!o.IsEnded) {
						isEnded = false;
					}
				}
				return isEnded;
			} else {
				// Example: with interval .1 and three anims polled each frame, the first starts on
				// the first poll and the others about .1 and .2 seconds later. An empty list ends
				// at once.
				if ((mNextAnimIdx == 0) || (Time.time - mPlayingStartTime >= interval)) {
					StartNextAnim ();
				}				
				bool isEnded = true;
				// Only started anims are polled, because reading IsEnded is what starts them.
				for (var i = 0; i < mNextAnimIdx; i++) {
					var a = mSeq [i];
					if (!a.IsEnded) {
						isEnded = false;
					}
				}
				return (isEnded && mNextAnimIdx == mSeq.Count);
			}
		}
	}
	
	public override string ToString () {
		string list = string.Empty;
		for (var i = 0; i < mSeq.Count; i++) {
			list += String.Format (" #{0}:{1}", i, mSeq [i].ToString ());
		}
		return string.Format ("[SeqAnim: Count={0} List=[{1}]]", mSeq.Count, list);
	}
}
