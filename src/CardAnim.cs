/*
 * Moves a card's game object to a stored target position, rotation and scale with a HOTween tween
 * that is only built on first use. The first read of IsEnded creates the tween, tells the card's
 * CardScript that an animation has begun and gives it the destination. Later reads report whether
 * the tween has completed.
 */
using UnityEngine;
using Holoville.HOTween;


public class CardAnim : ICardAnim {
	public static AnimationCurve LINEAR_ANIMATION_CURVE = AnimationCurve.Linear(0, 0, 1, 1);

	public SaveTransform transform;
	public GameCard card;
	public GameObject target;
	public float time;
	public IHOTweenComponent tweener;
	public AnimationCurve animCurve;
	
	public CardAnim(SaveTransform tr, GameCard acard, float atime)
		: this(tr, acard, atime, null) {

	}

	public CardAnim(SaveTransform tr, GameCard acard, float atime, AnimationCurve crv) {
		this.transform = new SaveTransform(tr);
		this.card = acard;
		this.target = acard.gameObject;
		this.time = atime;
		this.animCurve = crv;
	}

	public IHOTweenComponent CreateTweener() {
		if (target == null) {
			return null;
		}
		TweenParms parms = new TweenParms();
		parms.Prop("position", this.transform.position );
		// Rotation is tweened through its Euler angles.
		parms.Prop("rotation", this.transform.rotation.eulerAngles);
		parms.Prop("localScale", this.transform.localScale);
		
		CardScript.Get (card).HandleBeginAnimation ();
		CardScript.Get (card).DestLoc = transform;
		
		var tw = HOTween.To(target.transform, time, parms);
		// Without a curve the tween keeps HOTween's default easing.
		if (animCurve != null) {
			tw.easeAnimationCurve = animCurve;
		}
		return tw;
	}

	#region ICardAnim implementation
	public bool IsEnded {
		get {
			// A null target gives no tweener, so the anim reports ended at once and a sequence
			// that waits on it does not stall.
			if (tweener == null) {
				tweener = CreateTweener();
				if (tweener == null) {
					return true;
				}
			}
			return tweener.isComplete;
		}
	}
	#endregion

	public override string ToString () {
		return string.Format ("[CardAnim: Card={0} to={1}]", card, transform);
	}
}
