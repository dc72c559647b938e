/*
 * Queues text messages and shows them one at a time. When no animated text is live, Update
 * instantiates the prefab and sets its GuiAnimatedText to play once and destroy itself. It copies
 * in the oldest message's text and click target, removes that message and plays a beep. Once the
 * instance is destroyed, Unity reports mCurrent as null, which lets the next message through.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimatedTextMessage {
	public string message;
	public GameObject target;
	public string targetMessage;
	public object targetParam;
}

public class GuiAnimatedTextPusher : MonoBehaviour {
	public GameObject AnimatedTextPrefab;

	List<AnimatedTextMessage> mMessages=new List<AnimatedTextMessage>();
	GuiAnimatedText mCurrent=null;
	
	public void Update() {
		if (mCurrent==null && mMessages.Count>0) {
			// The prefab must carry a GuiAnimatedText component.
			GameObject go=GameObject.Instantiate(AnimatedTextPrefab) as GameObject;
			mCurrent=go.GetComponent<GuiAnimatedText>();
			mCurrent.destroyOnDone=true;
			mCurrent.repeat=false;
			mCurrent.Text=mMessages[0].message;
			mCurrent.target=mMessages[0].target;
			mCurrent.targetMessage=mMessages[0].targetMessage;
			mCurrent.targetParam=mMessages[0].targetParam;
			mMessages.RemoveAt(0);
			SoundManager.Play("beep");
		}
	}
	
	public void PushMessage(AnimatedTextMessage msg) {
		mMessages.Add(msg);
	}
	
	public void PushTestMessage() {
		mMessages.Add(new AnimatedTextMessage{message="Hello World!"});
	}
}
