/*
 * Runs a subclass's Animate coroutine on the AppUi and tracks it with a three-state flag, so that
 * polling IsEnded is what starts it.
 */
using System.Collections;
using UnityEngine;

public class CoroutineAnim : ICardAnim {

    AppUi mUi;

	CoroutineAnimState mState;

	public CoroutineAnim (AppUi aui) {
		this.mUi = aui;
	}

	#region ICardAnim implementation
	public bool IsEnded {
		get {
			// The first poll starts the coroutine and returns false. The end is seen on a later
			// poll, after BeginAnimate sets Ended.
			switch (mState) {
			case CoroutineAnimState.NotStarted:
				mState = CoroutineAnimState.Started;
				mUi.StartCoroutine (BeginAnimate());
				return false;
			case CoroutineAnimState.Started:
				return false;
			case CoroutineAnimState.Ended:
			default:
				return true;
			}
		}
	}

	public Holoville.HOTween.IHOTweenComponent CreateTweener () {
		return null;
	} 
	#endregion

	/// <summary>
	/// Override to supply the animation; the default finishes at once.
	/// </summary>
	public virtual IEnumerator Animate() {
		yield break;
	}

	IEnumerator BeginAnimate() {
		yield return Animate();
		mState = CoroutineAnimState.Ended;
	}
}
