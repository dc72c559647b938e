/// <summary>
/// Wraps a tween that already exists and reports ended when that tween is complete.
/// </summary>
public class TweenAnim : ICardAnim {
	public Holoville.HOTween.IHOTweenComponent tweener;
	
	public TweenAnim(Holoville.HOTween.IHOTweenComponent atweener) {
		this.tweener = atweener;
	}

	#region ICardAnim implementation
	public bool IsEnded {
		get {
			return tweener.isComplete;
		}
	}
	#endregion
}
